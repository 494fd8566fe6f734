/*
 * Runs the main window's link between the operator and the tracking core. A frame-of-reference
 * choice drops the chart and text position subscriptions, picks the frame to follow, clears chart
 * history on a change and subscribes again before refreshing the displays. When the licence state
 * changes, the tracking views are shown or hidden, tracking is stopped if needed, menus are
 * restored and the splash window's option ticks and expiry text are rebuilt. Cross-thread handlers
 * re-post themselves to the UI thread before touching controls. Smaller helpers flash the trigger
 * indicator, open the alarm history and build beacon menus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixmebex.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Threading;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UIControls;
using Ixmebex.UID;
using Ixmebex.TrackerObservations;
using Ixmebex.FilterMgr;
using Ixmebex.Observations;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.Filters;
using Ixmebex.Security;
using Ixmebex.Wpf;
using System.Windows.Threading;

namespace Ixmebex.UI
{
    public partial class MainUIForm : Ixmebex.UIControls.BaseForm, IMainUIHost, IUserTransactionLog
    {

        /// <summary>
        /// Switches the chart and text position feeds to a new frame of reference. In products
        /// without frame-of-reference support the frame is picked from the combo's chains.
        /// Otherwise the given uid is used directly. In both paths the old subscriptions are
        /// dropped before the stored frame fields are overwritten, so each unsubscribe still names
        /// the previous frame. The displays are then refreshed, the change event is raised and the
        /// combo selection is set to uid. Exceptions are logged and do not propagate.
        /// </summary>
        public void UpdateOnSelectedFrameOfReferenceChanged(ReferenceFrameUID uid)
        {
            try
            {
                // Get the sub-systems.
                //
                IFilterManager filterManager = m_MainUICore.FilterManager;
                Ixmebex.TrackerObservations.IObservationManager observationManager = m_MainUICore.ObservationManager;
                Ixmebex.NReferenceFrame.IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;
                // Pass-through update interval in milliseconds, by integer division: 10 Hz gives
                // 100 ms and 3 Hz gives 333 ms. It stays 0 when the rate is not positive, which
                // also avoids a division by zero.
                long lINSPassThroughUpdatetimeMs = 0;
                if (m_nPitchRollHeadingUpdateRateHertz > 0)
                {
                    lINSPassThroughUpdatetimeMs = 1000 / m_nPitchRollHeadingUpdateRateHertz;
                }
                // Products without frame-of-reference selection get an automatically chosen frame,
                // and uid only gates the update.
                if (!ProductSettings.SupportsFrameOfReference())
                {
                    // Determine a frame of ref to use.
                    //
                    Ixmebex.UID.ReferenceFrameUID uidFrameOfRefToUse = null;
                    if (uid != null)
                    {
                        // Get the list of all the frames of ref from the combo which gives us them in chains
                        //
                        List<List<Ixmebex.UID.ReferenceFrameUID>> listOfListOfRefFrames = m_FrameOfReferenceCombo.UIFramesOfReference;
                        if (listOfListOfRefFrames != null)
                        {
                            // Each inner list is one chain of frames. The first surface vessel in
                            // a chain decides what that chain offers.
                            for (int i = 0; i < listOfListOfRefFrames.Count; i++)
                            {
                                List<Ixmebex.UID.ReferenceFrameUID> listOfRefFrames = listOfListOfRefFrames[i];

                                // Get the surface vessel if there is one
                                //
                                Ixmebex.UID.ReferenceFrameUID uidSurfaceVessel = null;
                                foreach (Ixmebex.UID.ReferenceFrameUID uidReferenceFrame in listOfRefFrames)
                                {
                                    if (uidReferenceFrame is Ixmebex.UID.SurfaceVesselReferenceFrameUID)
                                    {
                                        uidSurfaceVessel = uidReferenceFrame;
                                        break;
                                    }
                                }
                                if (uidSurfaceVessel != null)
                                {
                                    // A chain that holds both a vessel and an available world
                                    // frame decides at once and ends the search. A vessel in the
                                    // table-with-errors format is chosen; otherwise the world
                                    // frame is.
                                    if (listOfRefFrames.Contains(m_WorldUID) && m_bWorldReferenceFrameAvailable == true)
                                    {
                                        if (DisplayUnits.CurrentLocalFramePositionDisplayFormat == LocalFramePositionDisplayFormat.WorldInTableWithErrors)
                                        {
                                            uidFrameOfRefToUse = uidSurfaceVessel;
                                            break;
                                        }
                                        else
                                        {

                                            uidFrameOfRefToUse = m_WorldUID;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // There is no break here, so a later chain with a vessel
                                        // overrides this one. The last such chain wins unless a
                                        // chain with the world frame stops the loop first.
                                        uidFrameOfRefToUse = uidSurfaceVessel;
                                    }
                                }
                            }
                        }
                        // Unsubscribe to reference frame events
                        //
                        m_UISubscriptionHub.UnSubscribeTo_AnyBufferedReferenceFramePositionChanged(ChartAcousticReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference);
                        m_UISubscriptionHub.UnSubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(ChartINSPassthroughReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference);
                        m_UISubscriptionHub.UnSubscribeTo_AnyBufferedReferenceFramePositionChanged(TextAcousticReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference);
                        m_UISubscriptionHub.UnSubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(TextINSPassthroughReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference);
                        m_UISubscriptionHub.UnSubscribeTo_AnyBufferedReferenceFramePositionChanged(ChartAcousticWorldReferenceFramePositionChangedHandler, m_WorldUID);

                        // The frame name is looked up from the chosen uid for the transaction log.
                        // A null choice is logged as the text "null".
                        if (uidFrameOfRefToUse != null)
                        {
                            IReferenceFrame iRF = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(uidFrameOfRefToUse);
                            LogUserTransaction("Change FrameOfRef", iRF.GetName());
                        }
                        else
                        {
                            LogUserTransaction("Change FrameOfRef", "null");
                        }

                        // Chart history is cleared only when the frame really changes, so
                        // reselecting the same frame keeps the drawn tracks.
                        if (m_ChartCurrentlySubscribedToFrameOfReference != uidFrameOfRefToUse)
                        {
                            Chart_ClearHistory();
                        }

                        // Chart and text always follow the same frame, so the world-frame checks
                        // below can use either field.
                        m_ChartCurrentlySubscribedToFrameOfReference = uidFrameOfRefToUse;
                        m_TextCurrentlySubscribedToFrameOfReference = uidFrameOfRefToUse;
                        // In the world frame the chart takes the backdrop offset from the
                        // reference-frame manager, when backdrops are licensed and a chart exists.
                        if (m_ChartCurrentlySubscribedToFrameOfReference == m_WorldUID)
                        {
                            if (ProductSettings.SupportsBackdrops && m_W7Chart != null)
                            {
                                PointF editorBackdropOffset = referenceFrameManager.GetEditorDataBackdropOffset();
                                m_W7Chart.ChartCore.SetUserDefinedBackdropOffset(new Point2D(editorBackdropOffset.X, editorBackdropOffset.Y), true);
                            }
                        }
                        else
                        {
                            // We are using a vehicle as frame of ref, now do we want to have both
                            // the vehicle and the world on the display to help with the azimuth readings

                            // Get the list of all the frames of ref from the combo which gives us them in chains
                            //
                            bool bFoundFrameTransformation = false;
                            // With a vehicle frame, the world positions are also subscribed if
                            // some chain links the vehicle to the world frame. The world handler
                            // was detached above, so it is attached at most once.
                            if (listOfListOfRefFrames != null)
                            {
                                for (int j = 0; j < listOfListOfRefFrames.Count; j++)
                                {
                                    List<Ixmebex.UID.ReferenceFrameUID> listOfRefFrames = listOfListOfRefFrames[j];
                                    if (listOfRefFrames.Contains(uidFrameOfRefToUse))
                                    {
                                        if (listOfRefFrames.Contains(m_WorldUID))
                                        {
                                            m_UISubscriptionHub.SubscribeTo_AnyBufferedReferenceFramePositionChanged(ChartAcousticWorldReferenceFramePositionChangedHandler, m_WorldUID);
                                            bFoundFrameTransformation = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            // When no chain links the vehicle to the world frame, the chart falls
                            // back to the editor backdrop offset.
                            if (!bFoundFrameTransformation && ProductSettings.SupportsBackdrops && m_W7Chart != null)
                            {
                                PointF editorBackdropOffset = referenceFrameManager.GetEditorDataBackdropOffset();
                                m_W7Chart.ChartCore.SetUserDefinedBackdropOffset(new Point2D(editorBackdropOffset.X, editorBackdropOffset.Y), true);
                            }
                        }

                        // The chart pass-through uses the rate-derived interval. The text display
                        // below uses a fixed 500 ms whatever the configured rate.
                        if (m_ChartCurrentlySubscribedToFrameOfReference != null)
                        {
                            m_UISubscriptionHub.SubscribeTo_AnyBufferedReferenceFramePositionChanged(ChartAcousticReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference);
                            m_UISubscriptionHub.SubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(ChartINSPassthroughReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference, lINSPassThroughUpdatetimeMs);
                        }
                        if (m_TextCurrentlySubscribedToFrameOfReference != null)
                        {
                            m_UISubscriptionHub.SubscribeTo_AnyBufferedReferenceFramePositionChanged(TextAcousticReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference);
                            m_UISubscriptionHub.SubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(TextINSPassthroughReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference, 500);
                        }

                        // Report that the system is in world frame so that updaters can set their altitude updates in either depth or altitude
                        //
                        observationManager.UnSubscribeTo_RawPitchRollHeading(Chart_RawPitchRollHeadingChangedHandler);
                        // Pitch, roll and heading are resubscribed only when a vehicle is
                        // configured and the rate is positive. The unsubscribe just above always
                        // runs, so a zero rate turns the feed off.
                        if (m_ReferenceFrameForPitchRollHeadingBoxes != null && m_nPitchRollHeadingUpdateRateHertz > 0)
                        {
                            observationManager.SubscribeTo_RawPitchRollHeading(Chart_RawPitchRollHeadingChangedHandler, m_ReferenceFrameForPitchRollHeadingBoxes, lINSPassThroughUpdatetimeMs, uidFrameOfRefToUse);
                        }
                    }

                    // Tells unit formatting whether the system is in the world frame, so altitude
                    // updates can be shown as depth or altitude.
                    if (m_TextCurrentlySubscribedToFrameOfReference == m_WorldUID)
                    {
                        DisplayUnits.IsSystemInWorldFrame = true;
                    }
                    else
                    {
                        DisplayUnits.IsSystemInWorldFrame = false;
                    }
                    // Redraws chart and text from the current job data after the feeds have been
                    // switched.
                    UpdateChartAndTextDisplayFromExistingJob(false);
                    // Listeners receive the chosen frame, which can differ from uid or be null.
                    if (FrameOfReferenceSelectionChangedEvent != null)
                    {
                        FrameOfReferenceSelectionChangedEvent(uidFrameOfRefToUse);
                    }
                }
                else
                {
                    // With frame-of-reference support, the requested uid becomes the frame for
                    // both chart and text. A null uid changes nothing except the world flag, the
                    // refresh and the event.
                    if (uid != null)
                    {
                        // Unsubscribe to reference frame events
                        //
                        m_UISubscriptionHub.UnSubscribeTo_AnyBufferedReferenceFramePositionChanged(ChartAcousticReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference);
                        m_UISubscriptionHub.UnSubscribeTo_AnyBufferedReferenceFramePositionChanged(TextAcousticReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference);
                        m_UISubscriptionHub.UnSubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(ChartINSPassthroughReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference);
                        m_UISubscriptionHub.UnSubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(TextINSPassthroughReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference);
                        m_UISubscriptionHub.UnSubscribeTo_AnyBufferedReferenceFramePositionChanged(ChartAcousticWorldReferenceFramePositionChangedHandler, m_WorldUID);

                        List<List<Ixmebex.UID.ReferenceFrameUID>> listOfListOfRefFrames = m_FrameOfReferenceCombo.UIFramesOfReference;

                        // As in the other branch, history is kept when the same frame is selected
                        // again.
                        if (m_ChartCurrentlySubscribedToFrameOfReference != uid)
                        {
                            Chart_ClearHistory();
                        }

                        // Here the frame followed is always exactly the uid that was passed in.
                        m_ChartCurrentlySubscribedToFrameOfReference = uid;
                        m_TextCurrentlySubscribedToFrameOfReference = uid;
                        if (m_ChartCurrentlySubscribedToFrameOfReference == m_WorldUID)
                        {
                            if (ProductSettings.SupportsBackdrops && m_W7Chart != null)
                            {
                                PointF editorBackdropOffset = referenceFrameManager.GetEditorDataBackdropOffset();
                                m_W7Chart.ChartCore.SetUserDefinedBackdropOffset(new Point2D(editorBackdropOffset.X, editorBackdropOffset.Y), true);
                            }
                        }
                        else
                        {
                            // We are using a vehicle as frame of ref, now do we want to have both
                            // the vehicle and the world on the display to help with the azimuth readings

                            // Get the list of all the frames of ref from the combo which gives us them in chains
                            //

                            bool bFoundFrameTransformation = false;
                            if (listOfListOfRefFrames != null)
                            {
                                for (int i = 0; i < listOfListOfRefFrames.Count; i++)
                                {
                                    List<Ixmebex.UID.ReferenceFrameUID> listOfRefFrames = listOfListOfRefFrames[i];
                                    if (listOfRefFrames.Contains(uid))
                                    {
                                        if (listOfRefFrames.Contains(m_WorldUID))
                                        {
                                            m_UISubscriptionHub.SubscribeTo_AnyBufferedReferenceFramePositionChanged(ChartAcousticWorldReferenceFramePositionChangedHandler, m_WorldUID);
                                            bFoundFrameTransformation = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (!bFoundFrameTransformation && ProductSettings.SupportsBackdrops && m_W7Chart != null)
                            {
                                PointF editorBackdropOffset = referenceFrameManager.GetEditorDataBackdropOffset();
                                m_W7Chart.ChartCore.SetUserDefinedBackdropOffset(new Point2D(editorBackdropOffset.X, editorBackdropOffset.Y), true);
                            }
                        }

                        // The name is logged only when the manager resolves the frame, so an
                        // unknown uid writes no log entry.
                        if (m_TextCurrentlySubscribedToFrameOfReference != null)
                        {
                            IReferenceFrame iRF = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(m_TextCurrentlySubscribedToFrameOfReference);
                            if (iRF != null)
                            {
                                LogUserTransaction("Change FrameOfRef", iRF.GetName());
                            }
                        }
                        else
                        {
                            LogUserTransaction("Change FrameOfRef", "null");
                        }

                        // subscribe to reference frame events
                        //
                        m_UISubscriptionHub.SubscribeTo_AnyBufferedReferenceFramePositionChanged(ChartAcousticReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference);
                        // The text display subscribes with the same uid as the chart. Only the
                        // pass-through intervals below differ: the rate-derived value for the
                        // chart and 500 ms for text.
                        m_UISubscriptionHub.SubscribeTo_AnyBufferedReferenceFramePositionChanged(TextAcousticReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference);
                        m_UISubscriptionHub.SubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(ChartINSPassthroughReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference, lINSPassThroughUpdatetimeMs);
                        m_UISubscriptionHub.SubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(TextINSPassthroughReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference, 500);

                        // Report that the system is in world frame so that updaters can set their altitude updates in either depth or altitude
                        //
                        observationManager.UnSubscribeTo_RawPitchRollHeading(Chart_RawPitchRollHeadingChangedHandler);
                        // Unlike the automatic branch, the pitch, roll and heading feed is tied to
                        // the combo's current selection, not to a computed frame.
                        if (m_ReferenceFrameForPitchRollHeadingBoxes != null && m_nPitchRollHeadingUpdateRateHertz > 0)
                        {
                            observationManager.SubscribeTo_RawPitchRollHeading(Chart_RawPitchRollHeadingChangedHandler, m_ReferenceFrameForPitchRollHeadingBoxes, lINSPassThroughUpdatetimeMs, m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame());
                        }
                    }

                    // Set from the text frame, so a null uid leaves the flag reflecting whatever
                    // frame was followed before.
                    if (m_TextCurrentlySubscribedToFrameOfReference == m_WorldUID)
                    {
                        DisplayUnits.IsSystemInWorldFrame = true;
                    }
                    else
                    {
                        DisplayUnits.IsSystemInWorldFrame = false;
                    }
                    UpdateChartAndTextDisplayFromExistingJob(false);
                    if (FrameOfReferenceSelectionChangedEvent != null)
                    {
                        FrameOfReferenceSelectionChangedEvent(uid);
                    }
                }

                // Runs on both paths so the position format matches the frame now in use.
                NavTextUpdatePositionDisplayFormatForFrameOfReference();
                // The combo is set to the requested uid even when the automatic branch chose a
                // different frame.
                m_FrameOfReferenceCombo.SelectedItemUID = uid;
            }
            catch (System.Exception e)
            {
                // A failure partway through can leave some subscriptions detached. The error is
                // only logged.
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Works only while a job is loaded: it opens the alarm history and then hides and
        /// switches off the alarm button. The sender and arguments are ignored, which lets the
        /// status-bar handlers pass nulls.
        /// </summary>
        private void m_AlarmButton_Click(object sender, AlarmButtonPressedEventArgs e)
        {
            if (m_LocalJobState == JobState.Loaded)
            {
                alarmsHistoryViewerMenuItem_Click(null, null);
                m_AlarmButton.Hide();
                AlarmButton.On = false;
            }
        }
        /// <summary>
        /// Double-clicking the status-bar alarm text behaves like pressing the alarm button.
        /// </summary>
        private void m_StatusBarAlarmText_DoubleClick(object sender, System.EventArgs e)
        {
            m_AlarmButton_Click(null, null);
        }

        /// <summary>
        /// Double-clicking the status-bar alarm icon behaves like pressing the alarm button.
        /// </summary>
        private void m_StatusBarAlarmIcon_DoubleClick(object sender, System.EventArgs e)
        {
            m_AlarmButton_Click(null, null);
        }

        /// <summary>
        /// Flashes the trigger indicator for each trigger-in event in the batch. Other event types
        /// in the list are ignored.
        /// </summary>
        public void TriggerInHandler(object sender, IList<EventArgs> eaList)
        {
            // A named switch in the subscription control can block this handler entirely.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_TriggerInHandler"))
            {
                return;
            }
            try
            {
                // When called off the UI thread, the handler re-posts itself asynchronously with
                // the same arguments and returns. The controls are then only touched on the UI
                // thread.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(TriggerInHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs e in eaList)
                    {
                        if (e is Ixmebex.DeviceManager.TODInterface.TriggerInEventArgs)
                        {
                            // The indicator and its LED are made visible on the first trigger,
                            // pulsed, and the pulse time is recorded.
                            m_TODIndicator.Visible = true;
                            m_TODIndicator.LedControl.Visible = true;
                            m_TODIndicator.LedControl.Pulse(300);
                            m_LastTODPulseTimeUTC = PCInstrumentTime.Now;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Updates the job name display on the UI thread, using the same gate and marshalling
        /// pattern as the trigger handler.
        /// </summary>
        public void JobNameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_JobNameChangedHandler"))
            {
                return;
            }
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(JobNameChangedHandler), new object[] { sender, eaList });
                }
                else
                {
                    UpdateJobNameOnUI();
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
                // Unlike the other handlers, a failure here also shows a message box with the
                // exception text.
                System.Windows.Forms.MessageBox.Show("JobNameChangedHandler : \n\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Reacts to licence-key changes by refreshing the splash window, enabling or disabling the
        /// tracking UI and rebuilding menu states. It is marshalled to the UI thread like the other
        /// handlers.
        /// </summary>
        public void AuthenticationChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_AuthenticationChangedEventHandler"))
            {
                return;
            }
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(AuthenticationChangedEventHandler), new object[] { sender, eaList });
                }
                else
                {
                    bool bCheckNulMenuState = false;

                    // The splash window is refreshed only after the form has fully loaded.
                    if (m_bFormWellAndTruelyLoaded)
                    {
                        SetSplashScreenTickOptions();
                        SetSplashExpiryDate();
                    }

                    // An invalid key, or a key with no product type, disables the UI. Tracking is
                    // stopped first if a job is loaded, and the menu restore is forced.
                    if (!ProductSettings.IsDongleValid || ProductSettings.DeNovoDongleSettings.DeNovoType == eDeNovoProductType.NONE)
                    {
                        bCheckNulMenuState = true;
                        m_DongleDisabled = true;
                        if (m_LocalJobState == JobState.Loaded)
                        {
                            StopAllTracking();
                        }
                        ShowHideUI(false);
                    }
                    else if (ProductSettings.IsDongleValid)
                    {
                        // A valid key forces the menu restore only on the transition back from
                        // disabled. Repeated valid checks pass false.
                        if (m_DongleDisabled)
                        {
                            bCheckNulMenuState = true;
                            m_DongleDisabled = false;
                        }
                        ShowHideUI(true);
                    }
                    // The menu restore and state update run on every path, after visibility has
                    // been set.
                    RestoreMenuState(bCheckNulMenuState);
                    SetMenuStates();
                }
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Shows or hides the tracking bar, text display and chart together.
        /// </summary>
        private void ShowHideUI(bool bShow)
        {
            m_NavTrackingBarPanel.Visible = bShow;
            m_NavTextControl1.Visible = bShow;
            // The combo appears only when the product supports frame-of-reference selection and
            // the UI is shown. The non-short-circuit & evaluates both sides.
            m_FrameOfReferenceCombo.Visible = ProductSettings.SupportsFrameOfReference() & bShow;
            if (m_W7Chart != null)
            {
                m_W7Chart.Visible = bShow;
            }
        }

        /// <summary>
        /// Rebuilds the licensed-option list on the splash window. Clearing first means repeated
        /// calls do not duplicate entries, and options are hidden while the list is rebuilt.
        /// </summary>
        private void SetSplashScreenTickOptions()
        {
            if (m_WpfSplashWindow != null)
            {
                m_WpfSplashWindow.ClearOptions();
                m_WpfSplashWindow.HideOptions();
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsTelemetryTracking, "AUV Tracking");
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsBackdrops, "Backdrops");
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsExtendedRangePack, "Extended Range");
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsLUSBL(), "LUSBL / DP-INS");
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsMRAMS(), "MRAMS");
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsThirdPartyAttitude(), "Multi-AHRS");
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsMultiUser(), "Multi-User");
                // The OBC option is listed only for the two product variants checked here. Other
                // products never show it.
                if (ProductSettings.IsRanger2OBC5G() ||
                    ProductSettings.IsRanger2OBC6G())
                {
                    m_WpfSplashWindow.AddOption(ProductSettings.SupportsOBC(), "OBC");
                }
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsRiserProfiling(), "Riser Profiling");
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsRoboticsPack, "Robotics");
                m_WpfSplashWindow.AddOption(ProductSettings.SupportsUSBL(), "USBL");
                m_WpfSplashWindow.ShowOptions();
            }
        }

        /// <summary>
        /// Builds the splash expiry text from the key's expiry type. The 32-bit ExpiryCountDown
        /// value is split into a low 16-bit expiry count and a high 16-bit activation count. An
        /// unset type gives empty text, and the expired flag is set only in the two branches that
        /// mark it.
        /// </summary>
        private void SetSplashExpiryDate()
        {
            bool bExpired = false;
            if (m_WpfSplashWindow != null)
            {
                string sMessage = string.Empty;
                if (ProductSettings.DeNovoDongleSettings.ExpiryType == Ixmebex.Security.eExpiryType.ExpiryTypeNOTSET)
                {
                    sMessage = string.Empty;
                }
                else if (ProductSettings.DeNovoDongleSettings.ExpiryType == Ixmebex.Security.eExpiryType.ExpiryTypeDaysAfterActivation)
                {
                    unchecked
                    {
                        // Example: 0xFFFF001E gives an expiry count of 30 and an activation count
                        // of 65535. That matches the first test below, so the text reads "Security
                        // Key Expires 30 days after activation".
                        UInt16 ExpiryCountDown = (UInt16)((ProductSettings.DeNovoDongleSettings.ExpiryCountDown & 0x0000FFFF));
                        UInt16 ActiviationCountdown = (UInt16)((ProductSettings.DeNovoDongleSettings.ExpiryCountDown & 0xFFFF0000) >> 16);
                        // A top half of 65535 with a non-zero expiry count reports a day count. A
                        // top half of 0 marks the key expired. Any other value is shown as a fixed
                        // date.
                        if (ActiviationCountdown == 65535 && ExpiryCountDown != 0)
                        {
                            sMessage = String.Format("Security Key Expires {0} days after activation", ExpiryCountDown);
                        }
                        else if (ActiviationCountdown == 0 && ExpiryCountDown != 0)
                        {
                            // In this branch the activation count is 0, so the date printed is the
                            // reference date itself.
                            sMessage = String.Format("Security Key Expired: {0}", DetermineFixedDateWhenDongleExpires(ActiviationCountdown));
                            bExpired = true;
                        }
                        else
                        {
                            // Here the activation count is treated as days from the reference
                            // date.
                            sMessage = String.Format("Security Key Expires: {0}", DetermineFixedDateWhenDongleExpires(ActiviationCountdown));
                        }
                    }
                }
                else if (ProductSettings.DeNovoDongleSettings.ExpiryType == Ixmebex.Security.eExpiryType.ExpiryTypePermanentActivationOn)
                {
                    unchecked
                    {
                        // For a permanent activation only the low 16 bits matter. They are read as
                        // days from the reference date.
                        UInt16 ExpiryCountDown = (UInt16)(((uint)ProductSettings.DeNovoDongleSettings.ExpiryCountDown & 0x0000FFFF));
                        sMessage = String.Format("Security Key Expires: {0}", DetermineFixedDateWhenDongleExpires(ExpiryCountDown));
                    }
                }
                else if (ProductSettings.DeNovoDongleSettings.ExpiryType == Ixmebex.Security.eExpiryType.ExpiryTypeDaysAfterFirstPower)
                {
                    unchecked
                    {
                        UInt16 ExpiryCountDown = (UInt16)(((uint)ProductSettings.DeNovoDongleSettings.ExpiryCountDown & 0x0000FFFF));
                        UInt16 ActiviationCountdown = (UInt16)((ProductSettings.DeNovoDongleSettings.ExpiryCountDown & 0xFFFF0000) >> 16);
                        // Same split as above, but the counts here are in ten-minute units.
                        // Example: 0xFFFF0090 gives 144 units, shown as "1 days" with the trailing
                        // space trimmed.
                        if (ActiviationCountdown == 65535 && ExpiryCountDown != 0)
                        {
                            sMessage = String.Format("Security Key Expires {0} after activation",DetermineWhenDongleExpires(ExpiryCountDown).TrimEnd(' '));
                        }
                        else if (ActiviationCountdown == 0 && ExpiryCountDown != 0)
                        {
                            sMessage = String.Format("Security Key Expired");
                            bExpired = true;
                        }
                        else
                        {
                            // Unlike the branch above, this text is not trimmed, so it can end
                            // with a space.
                            sMessage = String.Format("Security Key Expires after {0}", DetermineWhenDongleExpires(ActiviationCountdown));
                        }
                    }
                }
                m_WpfSplashWindow.SetExpiresInfo(sMessage, bExpired);
            }
        }

        /// <summary>
        /// Turns a day count into a date by adding it to 1 January 2000 at 23:59:59 UTC. Example:
        /// 100 days gives 10 April 2000, 23:59:59, which is then formatted in the current culture
        /// with "(utc)" appended. At most 65535 days can be added.
        /// </summary>
        private string DetermineFixedDateWhenDongleExpires(UInt16 DaysFromMillenium)
        {
            string sMessage = string.Empty;
            DateTime MilleniumDate = new DateTime(2000, 1, 1, 23, 59, 59, DateTimeKind.Utc);
            TimeSpan ts = new TimeSpan(DaysFromMillenium, 0, 0, 0);
            
            sMessage = (MilleniumDate + ts).ToString() + " (utc)";
            return sMessage;
        }

        /// <summary>        
        /// Determines the remaining days/hours/minutes before the Dongle expires        
        /// </summary>        
        /// <param name="ExpiryCountDown">Value held with the Dongle. Each unit is equivalent to 10 minutes </param>        
        private string DetermineWhenDongleExpires(UInt16 ExpiryCountDown)
        {
            string dongleCounterString = "unknown";

            // Example: 1000 units gives 6 days (864 units), then 22 hours (132 units), and the
            // remaining 4 units become 40 minutes. The result is "6 days 22 hrs 40 mins.".
            UInt16 dConverterNumberTime = ExpiryCountDown;

            int days = dConverterNumberTime / 144;        // 144 ten-minute units per day        
            int hours = (dConverterNumberTime - (days * 144)) / 6;  // 6 ten-minute units per hour        
            int minutes = (dConverterNumberTime - (days * 144) - (hours * 6)) * 10;     // 10 mins associated to value found on E-Dongle is 1        
            // Zero parts are left out, so 144 units reads "1 days " with a trailing space. A count
            // of 0 returns "Expired", and the initial "unknown" is never returned.
            if ((days > 0) || (hours > 0) || (minutes > 0))
            {
                dongleCounterString = "";

                if (days > 0)
                {
                    dongleCounterString += string.Format("{0} days ", days);
                }
                if (hours > 0)
                {
                    dongleCounterString += string.Format("{0} hrs ", hours);
                }
                if (minutes > 0)
                {
                    dongleCounterString += string.Format("{0} mins.", minutes);
                }
            }
            else
            {
                dongleCounterString = "Expired";
            }

            return dongleCounterString;
        }

        /// <summary>
        /// True only when this frame is enabled and the whole system is tracking acoustically.
        /// Either condition alone is not enough.
        /// </summary>
        public bool IsBeaconTrackingAcoustically(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            bool bIsSystemTrackingAcoustically = m_MainUICore.ReferenceFrameManager.IsSystemTrackingAcoustically();
            return (iRF.GetState() == Ixmebex.Tracking.State.Tracking && bIsSystemTrackingAcoustically);
        }

        /// <summary>
        /// Adds an entry to the beacon calibration context menu. The tag is stored so the shared
        /// click handler can tell which entry was chosen. Name and text both come from the friendly
        /// name, so two items with the same name cannot be told apart by Name.
        /// </summary>
        public void AddItemToBeaconContextMenu(object tag, string friendlyName, System.Drawing.Image image)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = friendlyName;
            item.Text = friendlyName;
            item.AutoSize = true;
            item.Image = image;
            item.ImageAlign = ContentAlignment.MiddleLeft;
            item.ImageScaling = ToolStripItemImageScaling.SizeToFit;
            item.ImageTransparentColor = System.Drawing.Color.Transparent;
            item.TextAlign = ContentAlignment.MiddleLeft;
            item.Font = new System.Drawing.Font("Tahoma", 12.0f);
            item.Tag = tag;
            item.Click += new System.EventHandler(this.BeaconContextMenuHandler);
            m_BeaconCalibrationStateContextMenu.Items.Add(item);
        }

        /// <summary>
        /// Lists the parents a beacon could be moved to, with display labels. It returns null for a
        /// null uid or a non-beacon uid, and an empty list when nothing is eligible.
        /// </summary>
        private List<NameUIDPair> GetEligibleNonVehicleBeaconParents(Ixmebex.UID.ReferenceFrameUID beaconUID, Ixmebex.UID.ReferenceFrameUID currentParentUID)
        {
            if (beaconUID == null || !(beaconUID is Ixmebex.UID.BeaconDeviceUID))
            {
                return null;
            }
            Ixmebex.NReferenceFrame.IReferenceFrameManager elsResources = m_MainUICore.ReferenceFrameManager;
            List<NameUIDPair> eligParents = new List<NameUIDPair>();
            IList<Ixmebex.UID.ReferenceFrameUID> nonVehicleBeaconParents = elsResources.GetAvailableNonVehicleBeaconParents(beaconUID);
            foreach (Ixmebex.UID.ReferenceFrameUID uidParent in nonVehicleBeaconParents)
            {
                // The beacon's current parent is skipped so it is not offered as a move target.
                if (uidParent == currentParentUID)
                {
                    continue;
                }
                if (uidParent != null)
                {
                    Ixmebex.NReferenceFrame.IReferenceFrame iRFParent = elsResources.GetReferenceFrame(uidParent);
                    if (iRFParent != null)
                    {
                        eligParents.Add(new NameUIDPair(m_sAddTo + iRFParent.GetName(), uidParent));
                    }
                    else
                    {
                        // A parent the manager cannot resolve still appears, under the generic
                        // array label.
                        eligParents.Add(new NameUIDPair(m_sAddToArray, uidParent));
                    }
                }
                else
                {
                    // A null parent in the manager's list becomes the make-mobile option, carrying
                    // a null uid.
                    eligParents.Add(new NameUIDPair(m_sMakeMobile, null));
                }
            }
            return eligParents;
        }

        /// <summary>
        /// Deletes the selected chart object and everything under it. It does nothing unless a menu
        /// item raised the event and an object is selected.
        /// </summary>
        private void deleteWayPointMenuItem_Click(object sender, System.EventArgs e)
        {
            if (sender is ToolStripMenuItem && m_SelectedChartObject != null)
            {
                Ixmebex.NReferenceFrame.IReferenceFrameManager elsResources = m_MainUICore.ReferenceFrameManager;
                Ixmebex.NReferenceFrame.IReferenceFrame toDelete= elsResources.GetReferenceFrame(m_SelectedChartObject);

                // The name is read for the log before the recursive delete removes the frame.
                LogUserTransaction("Delete WayPoint",toDelete.GetName());
                elsResources.DeleteRecursive(m_SelectedChartObject);
            }
        }

    }
}
