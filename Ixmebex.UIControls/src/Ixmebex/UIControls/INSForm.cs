/*
 * Shows live statistics for one INS device and one satellite position source, filling read-only
 * boxes from hub callbacks and a one-second timer. Subscribe stores the service interfaces and
 * creates the attitude histories. It then listens for reference frames being added, deleted or
 * renamed: the first INS frame found gets five device-observation subscriptions, and the first
 * position-device frame gets raw position observations. Every callback re-posts itself with
 * BeginInvoke when InvokeRequired is true, so the last positions, the histories, the one-minute
 * acoustic list and the history lines are changed only in the UI-thread branch. UnSubscribe and
 * the deleted handler must undo exactly what the added handler subscribed, and ClearAllFields
 * blanks every box whenever the INS is lost.
 */
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex.NReferenceFrame;
using Ixmebex.TrackerObservations;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Time;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.FilterMgr;
using Ixmebex.Filters;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;


namespace Ixmebex.UIControls
{
    /// <summary>
    /// The print and close buttons and UnSubscribe come from PrintableForm; this class repositions
    /// the buttons in InitializeComponent and calls base.UnSubscribe only after its own
    /// subscriptions are removed.
    /// </summary>
    public class INSForm : PrintableForm
    {
        /// <summary>
        /// Every subscription goes through this hub, and the same hub and handler delegates must be
        /// used again to unsubscribe, so it is kept until UnSubscribe.
        /// </summary>
        private UISubscriptionHub m_UISubscriptionHub;
        /// <summary>
        /// Its Elapsed handler checks InvokeRequired and re-posts itself, so the work of each tick
        /// runs on the UI thread.
        /// </summary>
        private NonReEntrantTimer m_Timer = new NonReEntrantTimer();
        /// <summary>
        /// Advanced only inside the UI-thread branch of the timer handler, one step per tick, after
        /// the age for that tick has been computed.
        /// </summary>
        private int m_nSecondCount;                                             //Counts seconds since the form was opened
        /// <summary>
        /// Written only by the lat/long branch of the observation handler; it starts at 0, so until
        /// the first lat/long arrives the age box shows the whole count since the form opened.
        /// </summary>
        private int m_nSecondCountAtLastLatLongUpdate;                          //The seconds count at the last change of lat/long
        /// <summary>
        /// Supplies both clock conversions: acoustic timestamps to display time for the history
        /// lines, and PC time to instrument time for the one-minute cut-off; it is also handed to
        /// both attitude histories.
        /// </summary>
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Resolves the INS device from the same UID as its frame when an INS frame is accepted.
        /// </summary>
        private IDeviceProvider m_DeviceProvider;
        /// <summary>
        /// Queried in Subscribe for frames that already exist, and used to fetch the INS frame
        /// object whose name goes into the title.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;
        private IObservationManager m_ObservationManager;
        /// <summary>
        /// Read once in Subscribe to obtain the passthrough filter ID.
        /// </summary>
        private IFilterManager m_FilterManager;
        /// <summary>
        /// The INS frame and device are set together in ReferenceFrameAddedHandler and cleared
        /// together on deletion; the timer and the added handler's guard both test the pair.
        /// </summary>
        private IReferenceFrame m_INSReferenceFrame;
        /// <summary>
        /// Its non-null value is what UnSubscribe and the delete-all branch test before removing
        /// the five device subscriptions.
        /// </summary>
        private IDevice m_INSDevice;
        /// <summary>
        /// Null means no position source is followed, and the added handler then accepts the next
        /// PositionDeviceUID it sees; a second source is ignored while one is held.
        /// </summary>
        private PositionDeviceUID m_GpsUID;
        /// <summary>
        /// The last GPS and INS grid positions; UpdateINSGPSDeltaField shows a distance only while
        /// both are non-null and NaN otherwise.
        /// </summary>
        private IPositionXYZ m_LastGPSPosition;
        /// <summary>
        /// Written by the passthrough handler and cleared when the followed INS is deleted, so a
        /// new INS does not start from an old position.
        /// </summary>
        private IPositionXYZ m_LastINSPosition;
        /// <summary>
        /// Key for the INS passthrough position subscription; the same instance is passed to the
        /// unsubscribe call so the two match.
        /// </summary>
        private WorldReferenceFrameUID m_WorldUID = new WorldReferenceFrameUID();
        /// <summary>
        /// Filter ID used to pick INS passthrough positions out of the buffered position updates;
        /// it is read from the filter manager in Subscribe before the position subscription is
        /// made.
        /// </summary>
        private DataObjectUID m_InsPassThroughUID;
        /// <summary>
        /// Acoustic observations in arrival order; UpdateAcceptedMUSBLFields prunes entries older
        /// than one minute, using the first entry's originator to pick the clock.
        /// </summary>
        private List<IMUSBLObs> m_AllAcousticUpdatesInLastMinute = new List<IMUSBLObs>();
        /// <summary>
        /// Both histories stay null until Subscribe creates them, which is why the observation
        /// handler uses ?. and null checks before adding or looking up.
        /// </summary>
        private PRHHistory m_AHRSHistory;
        /// <summary>
        /// Holds MotionReferenceUnit attitudes, while the AHRS history holds GyroCompassed ones;
        /// each is searched by the other's timestamps.
        /// </summary>
        private PRHHistory m_INSHistory;

        /// <summary>
        /// Seven slots: index 0 is the oldest line, index 6 the newest, which is shown apart from
        /// the others.
        /// </summary>
        string[] m_ObservationHistoryLines = new string[7];

        //************************************
        public INSForm()
        {
            // Must come first, because every control field used below is created inside it.
            InitializeComponent();

            // Same base title that UpdateName rebuilds before appending the INS frame name.
            Text = "Lodestar Statistics";

            // Set after InitializeComponent, which assigns Image = null; Apply starts disabled
            // until a unit-aware control reports a change.
            m_ApplyButton.Image = ImageProvider.GetTickImage();
            m_ApplyButton.Enabled = false;

            // Each unit-aware control reports its edits to UnitAwareControlChangeEventHandler,
            // which enables or disables Apply.
            Helpers.SubscribeToUnitAwareControlChanges(Controls, UnitAwareControlChangeEventHandler);   //Gets all the modified changes to the form

            // The timer starts before Subscribe; until an INS device and frame are known, each
            // tick writes NaN to the age box and leaves the acoustic counts alone.
            m_Timer.Elapsed += m_Timer_Elapsed;
            m_Timer.Interval = 1000;
            m_Timer.Start();
            // The count is also used as the mark for lat/long updates, so both start from zero.
            m_nSecondCount = 0;
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Call once after construction. Order matters: the histories and the passthrough filter ID
        /// are set before any subscription, so callbacks never see them unset, and ClearAllFields
        /// runs last to replace the designer's placeholder values.
        /// </summary>
        public void Subscribe(UISubscriptionHub hub, IDeviceProvider iDP, IReferenceFrameManager iRFM, IObservationManager iOM, IFilterManager iFM, ITimeProvider iTC)
        {
            // All six services are stored before any handler is called below, because the direct
            // calls to the added handler use the hub, the frame manager and the device provider.
            m_UISubscriptionHub = hub;
            m_DeviceProvider = iDP;
            m_ReferenceFrameManager = iRFM;
            m_ObservationManager = iOM;
            m_FilterManager = iFM;
            m_TimeProvider = iTC;

            // Both histories exist before the device subscriptions are made, so the ?. guards in
            // the observation handler only matter if an observation arrives before Subscribe.
            m_AHRSHistory = new PRHHistory(10, iTC);     //Saves the last 10 AHRS pitch/roll/heading observations
            m_INSHistory = new PRHHistory(10, iTC);   //Saves the last 10 INS pitch/roll/heading observations

            // Must be read before the passthrough subscription below, since
            // INSReferenceFramePositionChangedHandler filters on it.
            m_InsPassThroughUID = m_FilterManager.GetINSPassthroughID();
            // Frame events are subscribed before existing frames are scanned, so a frame added in
            // between is not missed; one seen both ways is stopped by the null guards in the added
            // handler.
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            // Registered on the world frame rather than on a particular INS, so it stays in place
            // across INS changes and is removed only in UnSubscribe.
            m_UISubscriptionHub.SubscribeTo_INSPassthroughReferenceFramePositionChanged(INSReferenceFramePositionChangedHandler, m_WorldUID, 333);  //Always 3Hz
            //
            // Check for existing DF INS and GPS reference frames...
            //
            List<ReferenceFrameUID> uids = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(INSDeviceUID));
            // Frames that already exist raise no added event, so the first existing INS and then
            // the first position frame are pushed through ReferenceFrameAddedHandler to reuse its
            // single subscription path.
            if (uids.Count > 0)
            {
                // add the first INS as an item
                ReferenceFrameAddedEventArgs args = new ReferenceFrameAddedEventArgs(uids[0]);
                // The handler never reads sender, so null is passed; if Subscribe runs on the UI
                // thread the handler works at once, otherwise it posts itself like any hub
                // callback.
                ReferenceFrameAddedHandler(null, new List<EventArgs> { args });
            }

            // The same variable is reused for the position frame query, and again only the first
            // result is taken.
            uids = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(PositionDeviceUID));
            if (uids.Count > 0)
            {
                // add the first GPS
                ReferenceFrameAddedEventArgs args = new ReferenceFrameAddedEventArgs(uids[0]);
                // A position frame here subscribes raw position observations only if no GPS UID is
                // already held.
                ReferenceFrameAddedHandler(null, new List<EventArgs> { args });
            }
            // Blanks every box, including the designer's sample lines in the observation history
            // and the lat/long box's initial value.
            ClearAllFields();
        }

        /// <summary>
        /// The timer is stopped first so no tick runs while subscriptions are being removed. Each
        /// device unsubscribe names the same handler and packet type as a subscribe in
        /// ReferenceFrameAddedHandler; adding a packet type there needs a matching line here and in
        /// ReferenceFrameDeletedHandler.
        /// </summary>
        public override void UnSubscribe()
        {
            m_Timer.Stop();
            // Frame-event handlers are removed first, before the INS and GPS subscriptions that
            // the added handler would otherwise create again.
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            // Passes the same world UID instance that was used when subscribing.
            m_UISubscriptionHub.UnSubscribeTo_INSPassthroughReferenceFramePositionChanged(INSReferenceFramePositionChangedHandler, m_WorldUID);
            // Guarded because the five INS subscriptions exist only if an INS frame was accepted.
            if (m_INSDevice != null)
            {
                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                    INSDeviceObservationsHandler, DeviceSubscriptionTypes.Position);
                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                    INSDeviceObservationsHandler, DeviceSubscriptionTypes.Attitude);
                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                    INSDeviceObservationsHandler, DeviceSubscriptionTypes.MUSBL);
                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                    INSDeviceObservationsHandler, DeviceSubscriptionTypes.DXMatrix);
                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                    INSDeviceObservationsHandler, DeviceSubscriptionTypes.NavigationQuality);
                // Clearing the device and frame makes a later Subscribe or added event free to
                // pick up an INS again.
                m_INSReferenceFrame = null;
                m_INSDevice = null;
            }
            // The raw position subscription is keyed by the held UID, so it is removed with that
            // UID before the field is cleared.
            if (m_GpsUID != null)
            {
                m_UISubscriptionHub.UnSubscribeTo_RawPositionObservations(GPSReferenceFramePositionHandler, m_GpsUID);
                m_GpsUID = null;
            }
            // The base class is unsubscribed last, after this form's own hub registrations are
            // gone.
            base.UnSubscribe();
        }

        /// <summary>
        /// Only stops the timer so no further tick is posted to a closing form; hub subscriptions
        /// stay until UnSubscribe.
        /// </summary>
        private void INSForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unsubscribe in Form.Closed

            // Attempt to prevent driver being unloaded too early...
            try
            {
                // Stopping is wrapped so that a failure is logged rather than raised out of the
                // closing event.
                m_Timer.Stop();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Runs every second
        private void m_Timer_Elapsed(object sender, ElapsedEventArgs ea)
        {
            // The re-post is inside the try as well, so no exception leaves the timer callback;
            // failures are only logged.
            try
            {
                // On a worker thread the handler re-posts itself with the same sender and
                // arguments and returns; only the else branch touches controls and the second
                // counter.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new ElapsedEventHandler(m_Timer_Elapsed), new object[] { sender, ea });
                }
                else
                {
                    // Both must be set; the delete paths and UnSubscribe always clear them
                    // together.
                    if ((m_INSDevice != null) && (m_INSReferenceFrame != null))
                    {
                        // Example: lat/long last arrived when the count was 40 and the count is
                        // now 43, so the box shows 3 seconds.
                        double TimeSinceLastFieldUpdateSeconds = m_nSecondCount - m_nSecondCountAtLastLatLongUpdate;
                        // The difference is a whole number of ticks, shown with zero decimals.
                        m_TimeSinceLastFieldUpdateSecondsNumericBox.SetValue(TimeSinceLastFieldUpdateSeconds);

                        // Pruning runs on every tick, so the counts fall back to zero when
                        // acoustic observations stop, not only when a new one arrives.
                        UpdateAcceptedMUSBLFields();
                    }
                    else
                    {
                        // This NaN is what the box shows between losing an INS and accepting a new
                        // one.
                        m_TimeSinceLastFieldUpdateSecondsNumericBox.SetValue(double.NaN);
                    }
                    // Increment second counter
                    m_nSecondCount++;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Apply is re-evaluated only when an edit finishes or a control gains focus; eChanging is
        /// ignored, so the button does not flicker while typing.
        /// </summary>
        void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
        {
            // An exception from the helper calls is logged and Apply keeps its current state.
            try
            {
                switch (args.ChangeType)
                {
                    case ChangeType.eChanging:      //nothing important to do here
                        break;

                    // Stacked case labels: both change types run the same re-check.
                    case ChangeType.eChanged:
                    case ChangeType.eReceiveFocus:
                        
                        // True if any unit-aware control on the form is still flagged as
                        // user-modified.
                        bool bEnabled = Helpers.HasAtLeastOneUnitAwareControlChanged(Controls);
                        
                        // Apply is disabled again when no control is left modified, not only
                        // enabled when one is.
                        m_ApplyButton.Enabled = bEnabled;
                        break;
                    
                    // Any other change type leaves Apply unchanged.
                    default:
                       break;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Clears the user-modified flags on all unit-aware controls and disables Apply again; no
        /// values are sent anywhere from here.
        /// </summary>
        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            try
            {
                // After the flags are cleared, a later eChanged or eReceiveFocus check finds no
                // modified control and keeps Apply disabled.
                Helpers.ClearUserModified(Controls);
                m_ApplyButton.Enabled = false;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Processes a batch of added events. An INS frame is taken only while both the INS frame
        /// and device are null, so only the first INS is followed; a position frame is taken only
        /// while no GPS UID is held.
        /// </summary>
        public void ReferenceFrameAddedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // The marshalled call passes the same list object, so the UI-thread run sees the
                // whole batch in its original order.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
                }
                else
                {
                    // Events are handled in list order; an INS frame and a position frame in one
                    // batch are both accepted if neither kind is held yet.
                    foreach (EventArgs ea in eaList)
                    {
                        // Entries of any other EventArgs type are skipped.
                        ReferenceFrameAddedEventArgs args = ea as ReferenceFrameAddedEventArgs;
                        if (args != null)
                        {
                            if (args.UID is INSDeviceUID)
                            {
                                // A second INS frame added while one is held is ignored, and it is
                                // not picked up later when the first is deleted unless another
                                // added event arrives for it.
                                if (m_INSReferenceFrame == null && m_INSDevice == null)
                                {
                                    // grab devices
                                    m_INSReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(args.UID);
                                    // The device and the frame are looked up with the same UID, so
                                    // they refer to the same INS.
                                    m_INSDevice = m_DeviceProvider.GetDevice(args.UID as DeviceUID);
                                    // register UISubscriptionHub callbacks
                                    m_UISubscriptionHub.SubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                        INSDeviceObservationsHandler,
                                        200, DeviceSubscriptionTypes.Position);
                                    // Each packet type is a separate subscription to the same
                                    // handler, so each needs its own unsubscribe call.
                                    m_UISubscriptionHub.SubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                        INSDeviceObservationsHandler,
                                        200, DeviceSubscriptionTypes.Attitude);
                                    m_UISubscriptionHub.SubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                        INSDeviceObservationsHandler,
                                        200, DeviceSubscriptionTypes.MUSBL);   //High Frequency
                                    // Biases and navigation quality use 0 where the other three
                                    // packet types use 200, per the frequency notes; all five must
                                    // also appear in both unsubscribe lists.
                                    m_UISubscriptionHub.SubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                        INSDeviceObservationsHandler,
                                        0, DeviceSubscriptionTypes.DXMatrix);   //Low frequency
                                    m_UISubscriptionHub.SubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                        INSDeviceObservationsHandler,
                                        0, DeviceSubscriptionTypes.NavigationQuality);   //Low frequency

                                    // The title now gains the INS frame's name.
                                    UpdateName();
                                }
                            }
                            else if (args.UID is PositionDeviceUID && m_GpsUID == null)
                            {
                                // grab device
                                m_GpsUID = args.UID as PositionDeviceUID;
                                // Reset so a position from an earlier source is never paired with
                                // INS data in the delta field.
                                m_LastGPSPosition = null;
                                // Replacement for the ReferenceFramePositionChanged handler which gets delivered at 1Hz
                                m_UISubscriptionHub.SubscribeTo_RawPositionObservations(GPSReferenceFramePositionHandler, m_GpsUID);
                            }
                        }
                    }
                }
            }

            catch (Exception e)
            {
                // A failure part-way through keeps whatever subscriptions were already made and
                // skips the rest of the batch.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Two event forms arrive here. A delete-all event tears down the INS subscriptions,
        /// releases the GPS inside that block, and clears every field. A normal deletion checks
        /// each UID against the followed INS or GPS and tears down only the match.
        /// </summary>
        public void ReferenceFrameDeletedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
                }
                else
                {
                    // One batch may mix delete-all and normal deletion args; each is processed in
                    // turn.
                    foreach (EventArgs ea in eaList)
                    {
                        // Delete-all event: the INS teardown in this branch runs only when an INS
                        // device is held; otherwise a followed position source is released.
                        if (ea is ReferenceFrameDeletedAllEventArgs)
                        {
                            if (m_INSDevice != null)
                            {
                                // unsubscribe
                                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                    INSDeviceObservationsHandler,
                                    DeviceSubscriptionTypes.Position);
                                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                    INSDeviceObservationsHandler,
                                    DeviceSubscriptionTypes.Attitude);
                                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                    INSDeviceObservationsHandler,
                                    DeviceSubscriptionTypes.MUSBL);
                                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                    INSDeviceObservationsHandler,
                                    DeviceSubscriptionTypes.DXMatrix);
                                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                    INSDeviceObservationsHandler,
                                    DeviceSubscriptionTypes.NavigationQuality);
                                // Inside the INS block the GPS is released directly rather than
                                // through ReleaseGpsSource, so the delta box is blanked by
                                // ClearAllFields below instead.
                                if (m_GpsUID != null)
                                {
                                    m_UISubscriptionHub.UnSubscribeTo_RawPositionObservations(GPSReferenceFramePositionHandler, m_GpsUID);
                                    m_GpsUID = null;
                                }
                                // Both positions are dropped so no stale pair can produce a
                                // distance; ClearAllFields then blanks the delta box.
                                m_LastINSPosition = null;
                                m_LastGPSPosition = null;
                                // The frame is cleared before UpdateName, so the title falls back
                                // to the base text.
                                m_INSReferenceFrame = null;
                                m_INSDevice = null;
                                UpdateName();
                                // Also blanks the history labels and the counts; the one-minute
                                // acoustic list itself is not emptied, so entries still inside the
                                // minute are counted again once an INS is held.
                                ClearAllFields();
                            }
                            else if (m_GpsUID != null)
                            {
                                // With no INS held, only the position source is released and no
                                // other box is touched apart from the delta.
                                ReleaseGpsSource();
                            }
                        }
                        else
                        {
                            ReferenceFrameDeletedEventArgs args = ea as ReferenceFrameDeletedEventArgs;
                            if (args != null)
                            {
                                // One args can name several frames; each is matched on its own, so
                                // the INS and the followed GPS can both go in one event.
                                foreach (ReferenceFrameUID uid in args.UIDs)
                                {
                                    // The UID must be an INS type and equal the followed device's
                                    // UID; after teardown every field is blanked, but the GPS
                                    // subscription is kept.
                                    if (uid is INSDeviceUID &&
                                        m_INSDevice != null &&
                                        uid == m_INSDevice.UID)
                                    {
                                        // unsubscribe
                                        m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                            INSDeviceObservationsHandler,
                                            DeviceSubscriptionTypes.Position);
                                        m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                            INSDeviceObservationsHandler,
                                            DeviceSubscriptionTypes.Attitude);
                                        m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                            INSDeviceObservationsHandler,
                                            DeviceSubscriptionTypes.MUSBL);
                                        m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                            INSDeviceObservationsHandler,
                                            DeviceSubscriptionTypes.DXMatrix);
                                        m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(m_INSDevice,
                                            INSDeviceObservationsHandler,
                                            DeviceSubscriptionTypes.NavigationQuality);
                                        // Only the INS position is dropped; the GPS position and
                                        // subscription stay, so the delta reads NaN until the
                                        // passthrough handler next stores an INS position.
                                        m_LastINSPosition = null;
                                        m_INSReferenceFrame = null;
                                        m_INSDevice = null;
                                        // With the frame cleared, the title returns to the base
                                        // text.
                                        UpdateName();
                                        ClearAllFields();
                                    }
                                    else if (uid is PositionDeviceUID &&
                                        m_GpsUID != null &&
                                        uid == m_GpsUID)
                                    {
                                        // The GPS is released only when the deleted UID equals the
                                        // held one; other position frames do not affect the form.
                                        ReleaseGpsSource();
                                    }
                                }
                            }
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
        /// Reacts only to renames: the mask test (ModifiedField &amp; eName) == eName passes even
        /// when other flag bits are set with the name, e.g. eName combined with another field.
        /// </summary>
        public void ReferenceFrameChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameChangedEventArgs args = ea as ReferenceFrameChangedEventArgs;
                        if (args != null &&
                            (args.ModifiedField & ReferenceFramePropertyField.Name) == ReferenceFramePropertyField.Name &&
                            args.UID is INSDeviceUID &&
                            m_INSReferenceFrame != null)
                        {
                            // Any INS-type UID with the name flag triggers this, but UpdateName
                            // always reads the name of the followed frame.
                            UpdateName();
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
        /// Raw position observations from the followed source. Only the first observation of each
        /// event args is used, and a later args in the same batch overwrites the earlier position
        /// before the delta is shown.
        /// </summary>
        public void GPSReferenceFramePositionHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(GPSReferenceFramePositionHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        DeviceObservationEventArgs args = ea as DeviceObservationEventArgs;
                        if (args != null)
                        {
                            // Args with no observations leave the last GPS position as it was.
                            if (args.DeviceObservations.Count > 0)
                            {
                                // The first item is expected to be a grid position; its X, Y and Z
                                // are copied into a new PositionXYZ held by the form.
                                IGridPositionObs xyz = args.DeviceObservations.First() as IGridPositionObs;
                                m_LastGPSPosition = new PositionXYZ(xyz.X, xyz.Y, xyz.Z);
                                // The delta is recomputed on every GPS update, using whichever INS
                                // position was stored last.
                                UpdateINSGPSDeltaField();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception on one args ends processing of the rest of the batch and is only
                // logged.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// INS passthrough positions arrive as buffered batches from the world-frame subscription;
        /// each args is reduced to one latest position per parent, and the first of those becomes
        /// the INS position used in the delta.
        /// </summary>
        public void INSReferenceFramePositionChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(INSReferenceFramePositionChangedHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        BufferedReferenceFramePositionChangedEventArgs args = ea as BufferedReferenceFramePositionChangedEventArgs;
                        if (args == null)
                        {
                            // Returning rather than continuing means args after one of another
                            // type in the same batch are not processed.
                            return;
                        }

                        // Keeps only positions tagged with the passthrough filter, one per parent
                        // UID, as chosen by GetMostRecentGridPositionObservationsWithFilterType.
                        List<IGridPositionObs> mostRecentObs = GetMostRecentGridPositionObservationsWithFilterType(args.PositionUpdates, m_InsPassThroughUID);

                        // If no position carries the passthrough filter ID, the stored INS
                        // position and the delta stay as they were.
                        if (mostRecentObs.Count > 0)
                        {
                            // With several parents the first entry is used; by the helper's
                            // ordering, A@1, B@2, A@3 yields B@2 here, since replacing A moved it
                            // to the end.
                            IGridPositionObs insPositionObsXYZ = mostRecentObs[0];
                            m_LastINSPosition = new PositionXYZ(insPositionObsXYZ.X, insPositionObsXYZ.Y, insPositionObsXYZ.Z);
                            UpdateINSGPSDeltaField();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        double CalculateHeadingDifference(double angle1, double angle2)
        {
            double difference = Math.Abs(angle1 - angle2); // Absolute difference
            if (difference > 180)
            {
                difference = 360 - difference; // Adjust to find smallest angle
            }
            return difference; // Result is in the range [0, 180]
        }

        /// <summary>
        /// Main device-observation handler. Every item is tested against each interface with a
        /// separate as-cast rather than else-if, so one item that implements several interfaces
        /// updates several groups of boxes.
        /// </summary>
        public void INSDeviceObservationsHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(INSDeviceObservationsHandler), new object[] { sender, eaList });
                }
                else
                {
                    //Update main form
                    foreach (EventArgs ea in eaList)
                    {
                        // Non-observation args are skipped; a batch can hold several observation
                        // args, each with many items.
                        DeviceObservationEventArgs args = ea as DeviceObservationEventArgs;
                        if (args != null)
                        {
                            //Process the updates
                            foreach (IDataItem obs in args.DeviceObservations)
                            {
                                // Attitudes of any other type are neither stored nor shown.
                                var prh = obs as IPitchRollHeadingObs;
                                if (prh != null)
                                {
                                    // AHRS and INS attitudes are each stored in their own history
                                    // and looked up in the other's history by the same timestamp,
                                    // so whichever of a matching pair arrives second writes the
                                    // delta; both branches subtract AHRS from INS.
                                    if (prh.AttitudeType == AttitudeType.GyroCompassed)
                                    {
                                        m_AHRSHistory?.Add(prh);
                                        m_OrientationAHRSHeadingBox.Heading = prh.Heading;
                                        m_OrientationAHRSPitchRollBox.Pitch = prh.Pitch;
                                        m_OrientationAHRSPitchRollBox.Roll = prh.Roll;

                                        //Update the delta box, if we have matching INS data at this observation time
                                        if (m_INSHistory != null)
                                        {
                                            // The INS history is searched with this AHRS
                                            // observation's own timestamp; a null result leaves
                                            // the delta boxes showing the last matched pair.
                                            PRHTime insprh = m_INSHistory.Lookup(prh.TimeStamp); //Get INS PRH matching this AHRS observation
                                            if (insprh != null)
                                            {
                                                m_OrientationDeltaHeadingBox.Heading = PRHHistory.CalculateHeadingDifference(insprh.Heading, prh.Heading);
                                                // Example: INS pitch 1.2 and AHRS pitch 0.9 give a
                                                // pitch delta of 0.3; with the order reversed the
                                                // sign would flip.
                                                m_OrientationDeltaPitchRollBox.Pitch = insprh.Pitch - prh.Pitch;
                                                m_OrientationDeltaPitchRollBox.Roll = insprh.Roll - prh.Roll;
                                            }
                                        }
                                    }
                                    else if (prh.AttitudeType == AttitudeType.MotionReferenceUnit)
                                    {
                                        m_INSHistory?.Add(prh);
                                        m_OrientationINSHeadingBox.Heading = prh.Heading;
                                        m_OrientationINSPitchRollBox.Pitch = prh.Pitch;
                                        m_OrientationINSPitchRollBox.Roll = prh.Roll;

                                        //Update the delta box, if we have matching AHRS data at this observation time
                                        if (m_AHRSHistory != null)
                                        {
                                            PRHTime ahrsprh = m_AHRSHistory.Lookup(prh.TimeStamp); //Get AHRS PRH matching this INS observation
                                            if (ahrsprh != null)
                                            {
                                                // INS is passed first, as in the AHRS branch, so the
                                                // heading difference is computed the same way
                                                // whichever of the pair arrives second.
                                                m_OrientationDeltaHeadingBox.Heading = PRHHistory.CalculateHeadingDifference(prh.Heading, ahrsprh.Heading);
                                                m_OrientationDeltaPitchRollBox.Pitch = prh.Pitch - ahrsprh.Pitch;
                                                m_OrientationDeltaPitchRollBox.Roll = prh.Roll - ahrsprh.Roll;
                                            }
                                        }
                                    }
                                }

                                // An item carrying lat/long also updates the depth, the aiding age
                                // and the lat/long mark read by the timer.
                                var latlong = obs as IINSLatLongObs;
                                if (latlong != null)
                                {
                                    m_PositionLatLongBox.DecimalLatitude = latlong.Latitude;
                                    m_PositionLatLongBox.DecimalLongitude = latlong.Longitude;
                                    // Altitude is negated to give depth: an altitude of -120 shows
                                    // as a depth of 120.
                                    m_PositionDepthBox.Depth = -latlong.Altitude;
                                    // Math.Round with no mode rounds halves to the nearest even
                                    // number: an age of 2.5 shows 2 and 2.6 shows 3.
                                    m_AcousticAidingTimeSinceLastUpdateNumericBox.SetValue(System.Math.Round(latlong.Age, 0));
                                    //Keep track of when the lat/long last updated
                                    m_nSecondCountAtLastLatLongUpdate = m_nSecondCount;
                                }
                                var velocity = obs as IVelocityObs;
                                if (velocity != null)
                                {
                                    // X, Y and Z go to the East, North and Down boxes in that
                                    // order.
                                    m_VelocityEastSpeedBox.Speed = velocity.X;
                                    m_VelocityNorthSpeedBox.Speed = velocity.Y;
                                    m_VelocityDownSpeedBox.Speed = velocity.Z;
                                }
                                var musbl = obs as IMUSBLObs;
                                if (musbl != null)
                                {
                                    // Both values are copied into the history line; RejectCode is
                                    // also what UpdateAcceptedMUSBLFields counts on.
                                    UInt16 BeaconAddr = musbl.BeaconAddr;
                                    // The beacon address is written in decimal, for example Bcn=5,
                                    // while the reject code is written in hex.
                                    UInt16 RejectCode = musbl.RejectCode;

                                    // update history
                                    CommonTime time = m_TimeProvider.ConvertToCommonTime(musbl.TimeStamp);

                                    // The code is printed as four upper-case hex digits, so a code
                                    // of 10 shows as Code=0x000A and a code of 0 as Code=0x0000.
                                    string line = time.ToString("yy-MM-dd HH:mm:ss.fff") + "  Bcn=" + BeaconAddr + "  Code=0x" + RejectCode.ToString("X4");
                                    // The new line becomes the orange current line, and the
                                    // previous current line moves into the history block.
                                    UpdateObservationHistory(line);

                                    // The observation is added before the counts are refreshed, so
                                    // it is included at once; later ticks prune it after one
                                    // minute.
                                    m_AllAcousticUpdatesInLastMinute.Add(musbl);
                                    UpdateAcceptedMUSBLFields();
                                }
                                var bias = obs as IDXMatrixObs;
                                if (bias != null)
                                {
                                    // The factor is about 206264.8, so a gyro bias of 1e-6 shows
                                    // as about 0.206.
                                    const double rad2as = 180.0 * 3600.0 / Math.PI; //Factor to convert radians to arcseconds
                                    m_BiasGyroXnumericBox.SetValue(bias.BiasGyroX * rad2as);
                                    m_BiasGyroYnumericBox.SetValue(bias.BiasGyroY * rad2as);
                                    m_BiasGyroZnumericBox.SetValue(bias.BiasGyroZ * rad2as);

                                    // The factor is about 101937.8, so an accelerometer bias of
                                    // 1e-4 m/s² shows as about 10.2.
                                    const double m2uG = 1.0e6 / 9.81;   //Factor to convert m/s^2 to uG
                                    // 9.81 stands for g here, so an input of 9.81 m/s² converts to
                                    // exactly 1,000,000 uG.
                                    m_BiasAccelXnumericBox.SetValue(bias.BiasAccelX * m2uG);
                                    m_BiasAccelYnumericBox.SetValue(bias.BiasAccelY * m2uG);
                                    m_BiasAccelZnumericBox.SetValue(bias.BiasAccelZ * m2uG);
                                }

                                var quality = obs as INavigationQualityObs;
                                if (quality != null)
                                {
                                    //Calculate the 1DRMS position error estimate by taking the RSS of the error estimates in the major and minor directions 
                                    var RMSerror = Math.Sqrt(quality.PositionErrorMajor * quality.PositionErrorMajor + quality.PositionErrorMinor * quality.PositionErrorMinor);
                                    m_PositionQuality1DRMSDistanceBox.Distance = RMSerror;
                                    m_PositionQualityMajorDistanceBox.Distance = quality.PositionErrorMajor;
                                    m_PositionQualityMinorDistanceBox.Distance = quality.PositionErrorMinor;
                                    // The direction is shown as received, to one decimal place, in
                                    // a box bounded 0 to 360.
                                    m_PositionQualityMajorDirectionNumericBox.SetValue(quality.PositionErrorDirectionMajor);
                                    m_PositionQualityDepthDistanceBox.Distance = quality.DepthError;

                                    m_VelocityQualityDownSpeedBox.Speed = quality.VelocityDownError;
                                    //Calculate the RMS velocity error estimate by taking the RSS of the error estimates in the major and minor directions 
                                    var velRMSerror = Math.Sqrt(quality.VelocityErrorMajor * quality.VelocityErrorMajor + quality.VelocityErrorMinor * quality.VelocityErrorMinor);
                                    // Example: a major error of 0.3 and a minor error of 0.4 give
                                    // an RMS of 0.5; the Down error is shown on its own.
                                    m_VelocityQualityRMSSpeedBox.Speed = velRMSerror;

                                    m_OrientationQualityHeadingBox.Heading = quality.HeadingError;
                                    // One box serves both axes, so it shows the larger level
                                    // error: north 0.02 and east 0.05 show 0.05.
                                    m_OrientationQualityPitchRollBox.SetValue(Math.Max(quality.NorthLevelError, quality.EastLevelError));
                                }


                            }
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
        /// "Now" is taken from the PC clock and converted into instrument time for the originator
        /// of the oldest entry, so the one-minute cut-off is on the same clock as the timestamps.
        /// With an empty list no conversion is done and both counts show 0.
        /// </summary>
        private void UpdateAcceptedMUSBLFields()
        {
            //Remove all observations older than 1 minute
            if (m_AllAcousticUpdatesInLastMinute.Count > 0)
            {
                // Every entry is compared against one cut-off built on the first entry's
                // originator clock, including entries from other originators.
                InstrumentTime firstobstime = m_AllAcousticUpdatesInLastMinute[0].TimeStamp;
                // PC time is read once per call, so all entries share the same cut-off.
                PCInstrumentTime timenow = PCInstrumentTime.Now;
                InstrumentTime instrumentTimeNow = m_TimeProvider.ConvertToInstrumentTime(timenow, firstobstime.Originator);
                // An entry exactly one minute old survives, because the removal test is strictly
                // less than.
                InstrumentTime timeOneMinuteAgo = instrumentTimeNow - new TimeSpan(0, 1, 0);
                // RemoveAll checks every entry, not just the front. Example: entries 70, 30 and 5
                // seconds old leave the last two, so the total becomes 2.
                m_AllAcousticUpdatesInLastMinute.RemoveAll(musbl => musbl.TimeStamp < timeOneMinuteAgo);
            }

            // ClearAllFields sets these boxes to NaN; the next call here replaces that with a
            // count.
            int total = m_AllAcousticUpdatesInLastMinute.Count;
            // Only entries with RejectCode 0 count as accepted: codes 0, 0 and 0x0012 give 2 out
            // of 3.
            int accepted = m_AllAcousticUpdatesInLastMinute.FindAll(musbl => musbl.RejectCode == 0).Count;

            //Update the acoustic observations field
            m_AcousticAidingAcousticObsNumericBox.SetValue(total);

            //Update the accepted observations field
            m_AcousticAidingProcessedObsNumericBox.SetValue(accepted);
        }

        /// <summary>
        /// Returns at most one position per ParentUID among those whose FilterUID matches, keeping
        /// the latest timestamp. On a tie the later item in the input wins because of &gt;=. A
        /// replaced entry is removed and re-added, so it moves to the end. Example: A@1, B@2, A@3
        /// gives [B@2, A@3].
        /// </summary>
        List<IGridPositionObs> GetMostRecentGridPositionObservationsWithFilterType(List<IDataItem> positionUpdates, DataObjectUID filterType)
        {
            // A new list is built on each call, so input order alone decides output order.
            List<IGridPositionObs> result = new List<IGridPositionObs>();

            foreach (IDataItem item in positionUpdates)
            {
                // Items of any other type in the buffer are skipped.
                if (item is IGridPositionObs)
                {
                    IGridPositionObs position = item as IGridPositionObs;

                    // Positions carrying any other filter ID are ignored.
                    if (position.FilterUID == filterType)
                    {
                        IGridPositionObs prevObs = null;
                        // Linear search for an entry with the same parent; the list holds one
                        // entry per parent, so it stays short when few parents report.
                        foreach (IGridPositionObs obs in result)
                        {
                            if (position.ParentUID == obs.ParentUID)
                            {
                                prevObs = obs;
                                break;
                            }
                        }

                        if (prevObs == null)
                        {
                            result.Add(position);
                        }
                        else
                        {
                            // An older timestamp leaves the kept entry in place: B@5 followed by
                            // B@4 keeps B@5.
                            if (position.TimeStamp >= prevObs.TimeStamp)
                            {
                                result.Remove(prevObs);
                                result.Add(position);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Stops following the GPS source, drops its last position and blanks the delta box.
        /// </summary>
        private void ReleaseGpsSource()
        {
            // Callers check m_GpsUID first, since the unsubscribe is keyed by it.
            m_UISubscriptionHub.UnSubscribeTo_RawPositionObservations(GPSReferenceFramePositionHandler, m_GpsUID);
            m_GpsUID = null;
            m_LastGPSPosition = null;
            // With the GPS position now null, this writes NaN to the delta box.
            UpdateINSGPSDeltaField();
        }

        /// <summary>
        /// Only X and Y are used, so the depth difference is ignored: deltas of 3 and 4 give 5.
        /// </summary>
        private void UpdateINSGPSDeltaField()
        {
            if ((m_LastGPSPosition != null) && (m_LastINSPosition != null))
            {
                double deltaX = m_LastGPSPosition.X - m_LastINSPosition.X;
                double deltaY = m_LastGPSPosition.Y - m_LastINSPosition.Y;
                // Each delta is squared, so swapping the GPS and INS positions gives the same
                // distance.
                double horizontaldistance = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                m_PositionINStoGPSDistanceBox.Distance = horizontaldistance;
            }
            else
            {
                m_PositionINStoGPSDistanceBox.Distance = double.NaN;
            }
        }

        /// <summary>
        /// The title is rebuilt from the base text each time, so repeated calls never append the
        /// name twice; with no INS frame only the base text remains.
        /// </summary>
        private void UpdateName()
        {
            Text = "Lodestar Statistics";
            if (m_INSReferenceFrame != null)
            {
                // The name is read from the frame on each call, so a rename shows as soon as the
                // changed handler calls here.
                Text += " - " + m_INSReferenceFrame.GetName();
            }
        }

        /// <summary>
        /// Sets every value box to NaN and clears both history labels; the timer keeps showing NaN
        /// for the age until an INS device and frame are held again.
        /// </summary>
        private void ClearAllFields()
        {
            // Quality boxes: position error, velocity error and attitude error.
            m_PositionQuality1DRMSDistanceBox.Distance = double.NaN;
            m_PositionQualityMajorDistanceBox.Distance = double.NaN;
            m_PositionQualityMinorDistanceBox.Distance = double.NaN;
            m_PositionQualityMajorDirectionNumericBox.SetValue(double.NaN);
            m_PositionQualityDepthDistanceBox.Distance = double.NaN;
            m_VelocityQualityDownSpeedBox.Speed = double.NaN;
            m_VelocityQualityRMSSpeedBox.Speed = double.NaN;
            m_OrientationQualityHeadingBox.Heading = double.NaN;
            m_OrientationQualityPitchRollBox.SetValue(double.NaN);

            // Attitude boxes for AHRS, INS and their difference.
            m_OrientationAHRSHeadingBox.Heading = double.NaN;
            m_OrientationAHRSPitchRollBox.Pitch = double.NaN;
            m_OrientationAHRSPitchRollBox.Roll = double.NaN;
            m_OrientationINSHeadingBox.Heading = double.NaN;
            m_OrientationINSPitchRollBox.Pitch = double.NaN;
            m_OrientationINSPitchRollBox.Roll = double.NaN;
            m_OrientationDeltaHeadingBox.Heading = double.NaN;
            m_OrientationDeltaPitchRollBox.Pitch = double.NaN;
            m_OrientationDeltaPitchRollBox.Roll = double.NaN;
            // The designer sets lat/long to 0 with Valid true; NaN here replaces that first value.
            m_PositionLatLongBox.DecimalLatitude = double.NaN;
            m_PositionLatLongBox.DecimalLongitude = double.NaN;
            m_PositionDepthBox.Depth = double.NaN;
            // The aiding age comes only from lat/long observations, so it stays blank until the
            // next one.
            m_AcousticAidingTimeSinceLastUpdateNumericBox.SetValue(double.NaN);
            m_VelocityEastSpeedBox.Speed = double.NaN;
            m_VelocityNorthSpeedBox.Speed = double.NaN;
            m_VelocityDownSpeedBox.Speed = double.NaN;

            ClearObservationHistory();

            // These are set to NaN, but the next timer tick replaces them with counts from the
            // one-minute list whenever an INS is held.
            m_AcousticAidingAcousticObsNumericBox.SetValue(double.NaN);
            m_AcousticAidingProcessedObsNumericBox.SetValue(double.NaN);

            // The timer rewrites this box on each tick: a number once an INS is held again, NaN
            // otherwise.
            m_TimeSinceLastFieldUpdateSecondsNumericBox.SetValue(double.NaN);

            m_PositionINStoGPSDistanceBox.Distance = double.NaN;

            // Bias boxes stay blank until the next DXMatrix observation.
            m_BiasGyroXnumericBox.SetValue(double.NaN);
            m_BiasGyroYnumericBox.SetValue(double.NaN);
            m_BiasGyroZnumericBox.SetValue(double.NaN);

            m_BiasAccelXnumericBox.SetValue(double.NaN);
            m_BiasAccelYnumericBox.SetValue(double.NaN);
            m_BiasAccelZnumericBox.SetValue(double.NaN);
        }

        /// <summary>
        /// Empty strings rather than nulls, so later joins in CopyObservationHistoryToDisplay
        /// produce blank lines.
        /// </summary>
        private void ClearObservationHistory()
        {
            // Every slot is reset, so the next lines enter at slot 6 and the blank slots above
            // them empty out as they shift up.
            for (int i=0; i< m_ObservationHistoryLines.Length; i++)
            {
                m_ObservationHistoryLines[i] = string.Empty; 
            }

            // The labels are set directly rather than through CopyObservationHistoryToDisplay; the
            // text is the same empty result.
            m_History.Text = string.Empty;
            m_Current.Text = string.Empty;
        }

        /// <summary>
        /// Keeps the seven most recent lines by shifting the array one place towards index 0 and
        /// writing the new line into slot 6.
        /// </summary>
        private void UpdateObservationHistory(string newText)
        {
            // Shuffle the previous lines up so we end up with the last lines, eg.
            // Making room in the queue for the new observation...
            if (!string.IsNullOrEmpty(newText))
            {
                // Example: with slots A to G, a new line H leaves B to H; A is dropped.
                for (int i = 0; i < m_ObservationHistoryLines.Length - 1; i++)
                {
                    m_ObservationHistoryLines[i] = m_ObservationHistoryLines[i + 1];
                }
                //Insert the latest observation...
                m_ObservationHistoryLines[m_ObservationHistoryLines.Length - 1] = newText;
            }
            // The display is refreshed even when null or empty text skipped the shift.
            CopyObservationHistoryToDisplay();
        }

        /// <summary>
        /// Slots 0 to 5 are joined into m_History with a CRLF after each except slot 5, so there is
        /// no trailing blank line; slot 6 goes into m_Current, coloured orange.
        /// </summary>
        private void CopyObservationHistoryToDisplay()
        {
            // Built by plain concatenation, which is cheap for six short lines.
            string HistoryText = string.Empty;
            
            //Get the text for the history... but do not include the last line (its the current one)
            for (int i=0; i< m_ObservationHistoryLines.Length -1; i++)
            {
                HistoryText += m_ObservationHistoryLines[i];
                // Example: slots a to f give a, b, c, d, e and f separated by five CRLFs, with no
                // break after f.
                if (i < m_ObservationHistoryLines.Length - 2)
                {
                    HistoryText += "\r\n";   //add extra crlf except on last line...
                }
            }

            m_History.Text = HistoryText;
            //Get the text for the latest observation...
            m_Current.Text = m_ObservationHistoryLines[m_ObservationHistoryLines.Length - 1];
            // The colour is set on every refresh, matching the orange the designer gives this
            // label.
            m_Current.ForeColor = Color.Orange;
        }

        /// <summary>
        /// When disposing is true, disposes the designer container if one exists, then lets the
        /// base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout: Position, Velocity, Orientation, Acoustic Aiding, Biases and
        /// time-since-update groups. Every data box is read-only and starts invalid, mostly at NaN.
        /// The sample text in the history labels is replaced by ClearAllFields during Subscribe,
        /// and the Apply button is created hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ApplyButton = new StandardButton();
            this.groupBox2 = new StandardGroupBox();
            this.m_VelocityQualityDownSpeedBox = new SpeedBox();
            this.m_VelocityQualityRMSSpeedBox = new SpeedBox();
            this.groupBox1 = new StandardGroupBox();
            this.m_PositionQualityMajorDirectionNumericBox = new NumericBox();
            this.m_PositionQuality1DRMSDistanceBox = new SimpleDistanceBox();
            this.m_PositionQualityMajorDistanceBox = new SimpleDistanceBox();
            this.standardLabel2 = new StandardLabel();
            this.m_PositionQualityDepthDistanceBox = new SimpleDistanceBox();
            this.standardLabel1 = new StandardLabel();
            this.standardLabel10 = new StandardLabel();
            this.standardLabel6 = new StandardLabel();
            this.standardLabel3 = new StandardLabel();
            this.m_NameLabel = new StandardLabel();
            this.m_PositionQualityMinorDistanceBox = new SimpleDistanceBox();
            this.groupBox3 = new StandardGroupBox();
            this.m_AcousticAidingAcousticObsNumericBox = new NumericBox();
            this.m_AcousticAidingProcessedObsNumericBox = new NumericBox();
            this.standardLabel14 = new StandardLabel();
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox = new NumericBox();
            this.standardLabel20 = new StandardLabel();
            this.standardLabel13 = new StandardLabel();
            this.standardLabel11 = new StandardLabel();
            this.groupBox8 = new StandardGroupBox();
            this.m_Current = new System.Windows.Forms.Label();
            this.m_History = new System.Windows.Forms.Label();
            this.standardLabel12 = new StandardLabel();
            this.groupBox4 = new StandardGroupBox();
            this.m_OrientationQualityHeadingBox = new HeadingBox();
            this.m_OrientationQualityPitchRollBox = new NumericBox();
            this.standardLabel5 = new StandardLabel();
            this.standardLabel4 = new StandardLabel();
            this.groupBox5 = new StandardGroupBox();
            this.m_PositionLatLongBox = new LatitudeLongitude();
            this.m_PositionDepthBox = new DepthBox();
            this.groupBox6 = new StandardGroupBox();
            this.m_OrientationAHRSPitchRollBox = new PitchRollBox();
            this.m_OrientationAHRSHeadingBox = new HeadingBox();
            this.m_VelocityEastSpeedBox = new SpeedBox();
            this.groupBox7 = new StandardGroupBox();
            this.m_VelocityDownSpeedBox = new SpeedBox();
            this.m_VelocityNorthSpeedBox = new SpeedBox();
            this.groupBox9 = new StandardGroupBox();
            this.m_OrientationINSPitchRollBox = new PitchRollBox();
            this.m_OrientationINSHeadingBox = new HeadingBox();
            this.groupBox10 = new StandardGroupBox();
            this.m_OrientationDeltaPitchRollBox = new PitchRollBox();
            this.m_OrientationDeltaHeadingBox = new HeadingBox();
            this.groupBox11 = new StandardGroupBox();
            this.groupBox12 = new StandardGroupBox();
            this.groupBox13 = new StandardGroupBox();
            this.groupBox15 = new StandardGroupBox();
            this.m_PositionINStoGPSDistanceBox = new SimpleDistanceBox();
            this.standardLabel8 = new StandardLabel();
            this.groupBox14 = new StandardGroupBox();
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox = new NumericBox();
            this.standardLabel7 = new StandardLabel();
            this.groupBox16 = new StandardGroupBox();
            this.m_BiasGyroZnumericBox = new NumericBox();
            this.standardLabel19 = new StandardLabel();
            this.m_BiasGyroYnumericBox = new NumericBox();
            this.standardLabel17 = new StandardLabel();
            this.standardLabel18 = new StandardLabel();
            this.m_BiasGyroXnumericBox = new NumericBox();
            this.standardLabel16 = new StandardLabel();
            this.standardLabel9 = new StandardLabel();
            this.standardLabel15 = new StandardLabel();
            this.groupBox17 = new StandardGroupBox();
            this.groupBox18 = new StandardGroupBox();
            this.m_BiasAccelZnumericBox = new NumericBox();
            this.standardLabel21 = new StandardLabel();
            this.m_BiasAccelYnumericBox = new NumericBox();
            this.standardLabel22 = new StandardLabel();
            this.standardLabel23 = new StandardLabel();
            this.m_BiasAccelXnumericBox = new NumericBox();
            this.standardLabel24 = new StandardLabel();
            this.standardLabel25 = new StandardLabel();
            this.standardLabel26 = new StandardLabel();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.groupBox11.SuspendLayout();
            this.groupBox12.SuspendLayout();
            this.groupBox13.SuspendLayout();
            this.groupBox15.SuspendLayout();
            this.groupBox14.SuspendLayout();
            this.groupBox16.SuspendLayout();
            this.groupBox17.SuspendLayout();
            this.groupBox18.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(770, 572);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(852, 572);
            // 
            // m_ApplyButton
            // 
            this.m_ApplyButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_ApplyButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ApplyButton.BorderWidth = 2;
            this.m_ApplyButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_ApplyButton.Checked = false;
            this.m_ApplyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ApplyButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.HideImageWhenDisabled = true;
            this.m_ApplyButton.HorizontalImageOverlapWithText = 1;
            this.m_ApplyButton.Image = null;
            this.m_ApplyButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.InsideBorderMargin = 2;
            this.m_ApplyButton.Label = "Apply";
            this.m_ApplyButton.Location = new System.Drawing.Point(660, 572);
            this.m_ApplyButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ApplyButton.Name = "m_ApplyButton";
            this.m_ApplyButton.PressShift = 2;
            this.m_ApplyButton.Size = new System.Drawing.Size(80, 60);
            this.m_ApplyButton.TabIndex = 77;
            this.m_ApplyButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ApplyButton.Toggle = false;
            this.m_ApplyButton.UseButtonPressedBorderColour = true;
            this.m_ApplyButton.VerticalTextShift = 0;
            this.m_ApplyButton.Visible = false;
            this.m_ApplyButton.Click += new StandardButton.StandardButtonDelegate(this.m_ApplyButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_VelocityQualityDownSpeedBox);
            this.groupBox2.Controls.Add(this.m_VelocityQualityRMSSpeedBox);
            this.groupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox2.Location = new System.Drawing.Point(16, 158);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(170, 135);
            this.groupBox2.TabIndex = 81;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Quality";
            // 
            // m_VelocityQualityDownSpeedBox
            // 
            this.m_VelocityQualityDownSpeedBox.AutoSize = true;
            this.m_VelocityQualityDownSpeedBox.BackColor = System.Drawing.Color.Black;
            this.m_VelocityQualityDownSpeedBox.DecimalPlaces = 3;
            this.m_VelocityQualityDownSpeedBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_VelocityQualityDownSpeedBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_VelocityQualityDownSpeedBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VelocityQualityDownSpeedBox.HighlightOnUserModify = true;
            this.m_VelocityQualityDownSpeedBox.Location = new System.Drawing.Point(8, 57);
            this.m_VelocityQualityDownSpeedBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_VelocityQualityDownSpeedBox.MaxValue = 1000D;
            this.m_VelocityQualityDownSpeedBox.MinValue = -1000D;
            this.m_VelocityQualityDownSpeedBox.Name = "m_VelocityQualityDownSpeedBox";
            this.m_VelocityQualityDownSpeedBox.ReadOnly = true;
            this.m_VelocityQualityDownSpeedBox.Size = new System.Drawing.Size(157, 26);
            this.m_VelocityQualityDownSpeedBox.Speed = double.NaN;
            this.m_VelocityQualityDownSpeedBox.SpeedLabel = "Down";
            this.m_VelocityQualityDownSpeedBox.TabIndex = 82;
            this.m_VelocityQualityDownSpeedBox.UserModified = false;
            this.m_VelocityQualityDownSpeedBox.Valid = false;
            // 
            // m_VelocityQualityRMSSpeedBox
            // 
            this.m_VelocityQualityRMSSpeedBox.AutoSize = true;
            this.m_VelocityQualityRMSSpeedBox.BackColor = System.Drawing.Color.Black;
            this.m_VelocityQualityRMSSpeedBox.DecimalPlaces = 3;
            this.m_VelocityQualityRMSSpeedBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_VelocityQualityRMSSpeedBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_VelocityQualityRMSSpeedBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VelocityQualityRMSSpeedBox.HighlightOnUserModify = true;
            this.m_VelocityQualityRMSSpeedBox.Location = new System.Drawing.Point(8, 21);
            this.m_VelocityQualityRMSSpeedBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_VelocityQualityRMSSpeedBox.MaxValue = 1000D;
            this.m_VelocityQualityRMSSpeedBox.MinValue = -1000D;
            this.m_VelocityQualityRMSSpeedBox.Name = "m_VelocityQualityRMSSpeedBox";
            this.m_VelocityQualityRMSSpeedBox.ReadOnly = true;
            this.m_VelocityQualityRMSSpeedBox.Size = new System.Drawing.Size(157, 26);
            this.m_VelocityQualityRMSSpeedBox.Speed = double.NaN;
            this.m_VelocityQualityRMSSpeedBox.SpeedLabel = "RMS";
            this.m_VelocityQualityRMSSpeedBox.TabIndex = 82;
            this.m_VelocityQualityRMSSpeedBox.UserModified = false;
            this.m_VelocityQualityRMSSpeedBox.Valid = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_PositionQualityMajorDirectionNumericBox);
            this.groupBox1.Controls.Add(this.m_PositionQuality1DRMSDistanceBox);
            this.groupBox1.Controls.Add(this.m_PositionQualityMajorDistanceBox);
            this.groupBox1.Controls.Add(this.standardLabel2);
            this.groupBox1.Controls.Add(this.m_PositionQualityDepthDistanceBox);
            this.groupBox1.Controls.Add(this.standardLabel1);
            this.groupBox1.Controls.Add(this.standardLabel10);
            this.groupBox1.Controls.Add(this.standardLabel6);
            this.groupBox1.Controls.Add(this.standardLabel3);
            this.groupBox1.Controls.Add(this.m_NameLabel);
            this.groupBox1.Controls.Add(this.m_PositionQualityMinorDistanceBox);
            this.groupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox1.Location = new System.Drawing.Point(14, 158);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(298, 135);
            this.groupBox1.TabIndex = 80;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Quality";
            // 
            // m_PositionQualityMajorDirectionNumericBox
            // 
            this.m_PositionQualityMajorDirectionNumericBox.AllowNegative = true;
            this.m_PositionQualityMajorDirectionNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_PositionQualityMajorDirectionNumericBox.DecimalPlaces = 1;
            this.m_PositionQualityMajorDirectionNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_PositionQualityMajorDirectionNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_PositionQualityMajorDirectionNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PositionQualityMajorDirectionNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PositionQualityMajorDirectionNumericBox.HighlightOnUserModify = true;
            this.m_PositionQualityMajorDirectionNumericBox.InvalidValue = "";
            this.m_PositionQualityMajorDirectionNumericBox.Location = new System.Drawing.Point(74, 93);
            this.m_PositionQualityMajorDirectionNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PositionQualityMajorDirectionNumericBox.MaxValue = 360D;
            this.m_PositionQualityMajorDirectionNumericBox.MinValue = 0D;
            this.m_PositionQualityMajorDirectionNumericBox.Name = "m_PositionQualityMajorDirectionNumericBox";
            this.m_PositionQualityMajorDirectionNumericBox.ReadOnly = true;
            this.m_PositionQualityMajorDirectionNumericBox.Size = new System.Drawing.Size(51, 26);
            this.m_PositionQualityMajorDirectionNumericBox.TabIndex = 19;
            this.m_PositionQualityMajorDirectionNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_PositionQualityMajorDirectionNumericBox.UserModified = false;
            this.m_PositionQualityMajorDirectionNumericBox.Valid = false;
            this.m_PositionQualityMajorDirectionNumericBox.Value = double.NaN;
            this.m_PositionQualityMajorDirectionNumericBox.WordWrap = false;
            // 
            // m_PositionQuality1DRMSDistanceBox
            // 
            this.m_PositionQuality1DRMSDistanceBox.AutoSize = true;
            this.m_PositionQuality1DRMSDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_PositionQuality1DRMSDistanceBox.DecimalPlaces = 3;
            this.m_PositionQuality1DRMSDistanceBox.Distance = double.NaN;
            this.m_PositionQuality1DRMSDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_PositionQuality1DRMSDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PositionQuality1DRMSDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PositionQuality1DRMSDistanceBox.HighlightOnUserModify = true;
            this.m_PositionQuality1DRMSDistanceBox.Location = new System.Drawing.Point(74, 21);
            this.m_PositionQuality1DRMSDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PositionQuality1DRMSDistanceBox.MaxValue = 10000000D;
            this.m_PositionQuality1DRMSDistanceBox.MinValue = -10000000D;
            this.m_PositionQuality1DRMSDistanceBox.Name = "m_PositionQuality1DRMSDistanceBox";
            this.m_PositionQuality1DRMSDistanceBox.ReadOnly = true;
            this.m_PositionQuality1DRMSDistanceBox.Size = new System.Drawing.Size(73, 26);
            this.m_PositionQuality1DRMSDistanceBox.TabIndex = 18;
            this.m_PositionQuality1DRMSDistanceBox.UserModified = false;
            this.m_PositionQuality1DRMSDistanceBox.Valid = false;
            // 
            // m_PositionQualityMajorDistanceBox
            // 
            this.m_PositionQualityMajorDistanceBox.AutoSize = true;
            this.m_PositionQualityMajorDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_PositionQualityMajorDistanceBox.DecimalPlaces = 3;
            this.m_PositionQualityMajorDistanceBox.Distance = double.NaN;
            this.m_PositionQualityMajorDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_PositionQualityMajorDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PositionQualityMajorDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PositionQualityMajorDistanceBox.HighlightOnUserModify = true;
            this.m_PositionQualityMajorDistanceBox.Location = new System.Drawing.Point(74, 57);
            this.m_PositionQualityMajorDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PositionQualityMajorDistanceBox.MaxValue = 10000000D;
            this.m_PositionQualityMajorDistanceBox.MinValue = -10000000D;
            this.m_PositionQualityMajorDistanceBox.Name = "m_PositionQualityMajorDistanceBox";
            this.m_PositionQualityMajorDistanceBox.ReadOnly = true;
            this.m_PositionQualityMajorDistanceBox.Size = new System.Drawing.Size(73, 26);
            this.m_PositionQualityMajorDistanceBox.TabIndex = 18;
            this.m_PositionQualityMajorDistanceBox.UserModified = false;
            this.m_PositionQualityMajorDistanceBox.Valid = false;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(15, 98);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(56, 15);
            this.standardLabel2.TabIndex = 8;
            this.standardLabel2.Text = "Maj. Axis";
            this.standardLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_PositionQualityDepthDistanceBox
            // 
            this.m_PositionQualityDepthDistanceBox.AutoSize = true;
            this.m_PositionQualityDepthDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_PositionQualityDepthDistanceBox.DecimalPlaces = 3;
            this.m_PositionQualityDepthDistanceBox.Distance = double.NaN;
            this.m_PositionQualityDepthDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_PositionQualityDepthDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PositionQualityDepthDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PositionQualityDepthDistanceBox.HighlightOnUserModify = true;
            this.m_PositionQualityDepthDistanceBox.Location = new System.Drawing.Point(217, 21);
            this.m_PositionQualityDepthDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PositionQualityDepthDistanceBox.MaxValue = 10000000D;
            this.m_PositionQualityDepthDistanceBox.MinValue = -10000000D;
            this.m_PositionQualityDepthDistanceBox.Name = "m_PositionQualityDepthDistanceBox";
            this.m_PositionQualityDepthDistanceBox.ReadOnly = true;
            this.m_PositionQualityDepthDistanceBox.Size = new System.Drawing.Size(72, 26);
            this.m_PositionQualityDepthDistanceBox.TabIndex = 18;
            this.m_PositionQualityDepthDistanceBox.UserModified = false;
            this.m_PositionQualityDepthDistanceBox.Valid = false;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(154, 63);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(63, 15);
            this.standardLabel1.TabIndex = 6;
            this.standardLabel1.Text = "Semi Min.";
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(127, 95);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(14, 20);
            this.standardLabel10.TabIndex = 10;
            this.standardLabel10.Text = "°";
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(23, 27);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(51, 15);
            this.standardLabel6.TabIndex = 5;
            this.standardLabel6.Text = "1DRMS";
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(176, 27);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(40, 15);
            this.standardLabel3.TabIndex = 10;
            this.standardLabel3.Text = "Depth";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(11, 63);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(63, 15);
            this.m_NameLabel.TabIndex = 5;
            this.m_NameLabel.Text = "Semi Maj.";
            // 
            // m_PositionQualityMinorDistanceBox
            // 
            this.m_PositionQualityMinorDistanceBox.AutoSize = true;
            this.m_PositionQualityMinorDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_PositionQualityMinorDistanceBox.DecimalPlaces = 3;
            this.m_PositionQualityMinorDistanceBox.Distance = double.NaN;
            this.m_PositionQualityMinorDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_PositionQualityMinorDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PositionQualityMinorDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PositionQualityMinorDistanceBox.HighlightOnUserModify = true;
            this.m_PositionQualityMinorDistanceBox.Location = new System.Drawing.Point(217, 57);
            this.m_PositionQualityMinorDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PositionQualityMinorDistanceBox.MaxValue = 10000000D;
            this.m_PositionQualityMinorDistanceBox.MinValue = -10000000D;
            this.m_PositionQualityMinorDistanceBox.Name = "m_PositionQualityMinorDistanceBox";
            this.m_PositionQualityMinorDistanceBox.ReadOnly = true;
            this.m_PositionQualityMinorDistanceBox.Size = new System.Drawing.Size(73, 26);
            this.m_PositionQualityMinorDistanceBox.TabIndex = 18;
            this.m_PositionQualityMinorDistanceBox.UserModified = false;
            this.m_PositionQualityMinorDistanceBox.Valid = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_AcousticAidingAcousticObsNumericBox);
            this.groupBox3.Controls.Add(this.m_AcousticAidingProcessedObsNumericBox);
            this.groupBox3.Controls.Add(this.standardLabel14);
            this.groupBox3.Controls.Add(this.m_AcousticAidingTimeSinceLastUpdateNumericBox);
            this.groupBox3.Controls.Add(this.standardLabel20);
            this.groupBox3.Controls.Add(this.standardLabel13);
            this.groupBox3.Controls.Add(this.standardLabel11);
            this.groupBox3.Controls.Add(this.groupBox8);
            this.groupBox3.Controls.Add(this.standardLabel12);
            this.groupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox3.Location = new System.Drawing.Point(348, 324);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(579, 234);
            this.groupBox3.TabIndex = 80;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Acoustic Aiding";
            // 
            // m_AcousticAidingAcousticObsNumericBox
            // 
            this.m_AcousticAidingAcousticObsNumericBox.AllowNegative = true;
            this.m_AcousticAidingAcousticObsNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_AcousticAidingAcousticObsNumericBox.DecimalPlaces = 0;
            this.m_AcousticAidingAcousticObsNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_AcousticAidingAcousticObsNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_AcousticAidingAcousticObsNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_AcousticAidingAcousticObsNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AcousticAidingAcousticObsNumericBox.HighlightOnUserModify = true;
            this.m_AcousticAidingAcousticObsNumericBox.InvalidValue = "";
            this.m_AcousticAidingAcousticObsNumericBox.Location = new System.Drawing.Point(266, 57);
            this.m_AcousticAidingAcousticObsNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AcousticAidingAcousticObsNumericBox.MaxValue = 9999D;
            this.m_AcousticAidingAcousticObsNumericBox.MinValue = 0D;
            this.m_AcousticAidingAcousticObsNumericBox.Name = "m_AcousticAidingAcousticObsNumericBox";
            this.m_AcousticAidingAcousticObsNumericBox.ReadOnly = true;
            this.m_AcousticAidingAcousticObsNumericBox.Size = new System.Drawing.Size(63, 26);
            this.m_AcousticAidingAcousticObsNumericBox.TabIndex = 19;
            this.m_AcousticAidingAcousticObsNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_AcousticAidingAcousticObsNumericBox.UserModified = false;
            this.m_AcousticAidingAcousticObsNumericBox.Valid = false;
            this.m_AcousticAidingAcousticObsNumericBox.Value = double.NaN;
            this.m_AcousticAidingAcousticObsNumericBox.WordWrap = false;
            // 
            // m_AcousticAidingProcessedObsNumericBox
            // 
            this.m_AcousticAidingProcessedObsNumericBox.AllowNegative = true;
            this.m_AcousticAidingProcessedObsNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_AcousticAidingProcessedObsNumericBox.DecimalPlaces = 0;
            this.m_AcousticAidingProcessedObsNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_AcousticAidingProcessedObsNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_AcousticAidingProcessedObsNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_AcousticAidingProcessedObsNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AcousticAidingProcessedObsNumericBox.HighlightOnUserModify = true;
            this.m_AcousticAidingProcessedObsNumericBox.InvalidValue = "";
            this.m_AcousticAidingProcessedObsNumericBox.Location = new System.Drawing.Point(149, 57);
            this.m_AcousticAidingProcessedObsNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AcousticAidingProcessedObsNumericBox.MaxValue = 9999D;
            this.m_AcousticAidingProcessedObsNumericBox.MinValue = 0D;
            this.m_AcousticAidingProcessedObsNumericBox.Name = "m_AcousticAidingProcessedObsNumericBox";
            this.m_AcousticAidingProcessedObsNumericBox.ReadOnly = true;
            this.m_AcousticAidingProcessedObsNumericBox.Size = new System.Drawing.Size(63, 26);
            this.m_AcousticAidingProcessedObsNumericBox.TabIndex = 19;
            this.m_AcousticAidingProcessedObsNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_AcousticAidingProcessedObsNumericBox.UserModified = false;
            this.m_AcousticAidingProcessedObsNumericBox.Valid = false;
            this.m_AcousticAidingProcessedObsNumericBox.Value = double.NaN;
            this.m_AcousticAidingProcessedObsNumericBox.WordWrap = false;
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(76, 62);
            this.standardLabel14.Name = "standardLabel14";
            this.standardLabel14.Size = new System.Drawing.Size(65, 15);
            this.standardLabel14.TabIndex = 8;
            this.standardLabel14.Text = "Processed";
            this.standardLabel14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_AcousticAidingTimeSinceLastUpdateNumericBox
            // 
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.AllowNegative = true;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.DecimalPlaces = 0;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.HighlightOnUserModify = true;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.InvalidValue = "";
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.Location = new System.Drawing.Point(149, 21);
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.MaxValue = 9999D;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.MinValue = 0D;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.Name = "m_AcousticAidingTimeSinceLastUpdateNumericBox";
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.ReadOnly = true;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.Size = new System.Drawing.Size(62, 26);
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.TabIndex = 19;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.UserModified = false;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.Valid = false;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.Value = double.NaN;
            this.m_AcousticAidingTimeSinceLastUpdateNumericBox.WordWrap = false;
            // 
            // standardLabel20
            // 
            this.standardLabel20.AutoSize = true;
            this.standardLabel20.BackColor = System.Drawing.Color.Black;
            this.standardLabel20.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel20.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel20.Location = new System.Drawing.Point(337, 62);
            this.standardLabel20.Name = "standardLabel20";
            this.standardLabel20.Size = new System.Drawing.Size(200, 15);
            this.standardLabel20.TabIndex = 10;
            this.standardLabel20.Text = "acoustic observations in last minute";
            // 
            // standardLabel13
            // 
            this.standardLabel13.AutoSize = true;
            this.standardLabel13.BackColor = System.Drawing.Color.Black;
            this.standardLabel13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel13.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel13.Location = new System.Drawing.Point(218, 62);
            this.standardLabel13.Name = "standardLabel13";
            this.standardLabel13.Size = new System.Drawing.Size(40, 15);
            this.standardLabel13.TabIndex = 10;
            this.standardLabel13.Text = " out of";
            // 
            // standardLabel11
            // 
            this.standardLabel11.AutoSize = true;
            this.standardLabel11.BackColor = System.Drawing.Color.Black;
            this.standardLabel11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel11.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel11.Location = new System.Drawing.Point(15, 26);
            this.standardLabel11.Name = "standardLabel11";
            this.standardLabel11.Size = new System.Drawing.Size(126, 15);
            this.standardLabel11.TabIndex = 8;
            this.standardLabel11.Text = "Time since last aiding";
            this.standardLabel11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox8
            // 
            this.groupBox8.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox8.Controls.Add(this.m_Current);
            this.groupBox8.Controls.Add(this.m_History);
            this.groupBox8.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox8.Location = new System.Drawing.Point(14, 91);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(552, 133);
            this.groupBox8.TabIndex = 80;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Observation Status";
            // 
            // m_Current
            // 
            this.m_Current.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_Current.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_Current.ForeColor = System.Drawing.Color.Orange;
            this.m_Current.Location = new System.Drawing.Point(7, 109);
            this.m_Current.Margin = new System.Windows.Forms.Padding(0);
            this.m_Current.Name = "m_Current";
            this.m_Current.Size = new System.Drawing.Size(536, 21);
            this.m_Current.TabIndex = 88;
            this.m_Current.Text = "The quick brown fox";
            // 
            // m_History
            // 
            this.m_History.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_History.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_History.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_History.Location = new System.Drawing.Point(7, 20);
            this.m_History.Margin = new System.Windows.Forms.Padding(0);
            this.m_History.Name = "m_History";
            this.m_History.Size = new System.Drawing.Size(536, 93);
            this.m_History.TabIndex = 87;
            this.m_History.Text = "Line2 Line2 Line2 Line2\r\nLine3 Line3 Line3 Line3\r\nSetting TAT to 325.7 ms\r\nThe quick brown fox\r\nThe quick brown fox\r\nThe quick brown fox";
            // 
            // standardLabel12
            // 
            this.standardLabel12.AutoSize = true;
            this.standardLabel12.BackColor = System.Drawing.Color.Black;
            this.standardLabel12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel12.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel12.Location = new System.Drawing.Point(218, 26);
            this.standardLabel12.Name = "standardLabel12";
            this.standardLabel12.Size = new System.Drawing.Size(32, 15);
            this.standardLabel12.TabIndex = 10;
            this.standardLabel12.Text = "secs";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.m_OrientationQualityHeadingBox);
            this.groupBox4.Controls.Add(this.m_OrientationQualityPitchRollBox);
            this.groupBox4.Controls.Add(this.standardLabel5);
            this.groupBox4.Controls.Add(this.standardLabel4);
            this.groupBox4.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox4.Location = new System.Drawing.Point(16, 158);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(166, 135);
            this.groupBox4.TabIndex = 80;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Quality";
            // 
            // m_OrientationQualityHeadingBox
            // 
            this.m_OrientationQualityHeadingBox.AutoSize = true;
            this.m_OrientationQualityHeadingBox.BackColor = System.Drawing.Color.Black;
            this.m_OrientationQualityHeadingBox.DecimalPlaces = 3;
            this.m_OrientationQualityHeadingBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_OrientationQualityHeadingBox.Heading = double.NaN;
            this.m_OrientationQualityHeadingBox.HeadingLabel = "Heading";
            this.m_OrientationQualityHeadingBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OrientationQualityHeadingBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OrientationQualityHeadingBox.HighlightOnUserModify = true;
            this.m_OrientationQualityHeadingBox.Location = new System.Drawing.Point(8, 21);
            this.m_OrientationQualityHeadingBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_OrientationQualityHeadingBox.MaxValue = 359.9999999999D;
            this.m_OrientationQualityHeadingBox.MinValue = 0D;
            this.m_OrientationQualityHeadingBox.Name = "m_OrientationQualityHeadingBox";
            this.m_OrientationQualityHeadingBox.ReadOnly = true;
            this.m_OrientationQualityHeadingBox.Size = new System.Drawing.Size(151, 26);
            this.m_OrientationQualityHeadingBox.TabIndex = 0;
            this.m_OrientationQualityHeadingBox.UserModified = false;
            this.m_OrientationQualityHeadingBox.Valid = false;
            // 
            // m_OrientationQualityPitchRollBox
            // 
            this.m_OrientationQualityPitchRollBox.AllowNegative = true;
            this.m_OrientationQualityPitchRollBox.BackColor = System.Drawing.Color.Black;
            this.m_OrientationQualityPitchRollBox.DecimalPlaces = 3;
            this.m_OrientationQualityPitchRollBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_OrientationQualityPitchRollBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_OrientationQualityPitchRollBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OrientationQualityPitchRollBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OrientationQualityPitchRollBox.HighlightOnUserModify = true;
            this.m_OrientationQualityPitchRollBox.InvalidValue = "";
            this.m_OrientationQualityPitchRollBox.Location = new System.Drawing.Point(66, 57);
            this.m_OrientationQualityPitchRollBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_OrientationQualityPitchRollBox.MaxValue = 45D;
            this.m_OrientationQualityPitchRollBox.MinValue = -45D;
            this.m_OrientationQualityPitchRollBox.Name = "m_OrientationQualityPitchRollBox";
            this.m_OrientationQualityPitchRollBox.ReadOnly = true;
            this.m_OrientationQualityPitchRollBox.Size = new System.Drawing.Size(57, 26);
            this.m_OrientationQualityPitchRollBox.TabIndex = 19;
            this.m_OrientationQualityPitchRollBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_OrientationQualityPitchRollBox.UserModified = false;
            this.m_OrientationQualityPitchRollBox.Valid = false;
            this.m_OrientationQualityPitchRollBox.Value = double.NaN;
            this.m_OrientationQualityPitchRollBox.WordWrap = false;
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(123, 62);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(14, 20);
            this.standardLabel5.TabIndex = 10;
            this.standardLabel5.Text = "°";
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(5, 62);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(59, 15);
            this.standardLabel4.TabIndex = 8;
            this.standardLabel4.Text = "Roll/Pitch";
            this.standardLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.m_PositionLatLongBox);
            this.groupBox5.Controls.Add(this.m_PositionDepthBox);
            this.groupBox5.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox5.Location = new System.Drawing.Point(14, 19);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(298, 133);
            this.groupBox5.TabIndex = 80;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "INS";
            // 
            // m_PositionLatLongBox
            // 
            this.m_PositionLatLongBox.AutoSize = true;
            this.m_PositionLatLongBox.BackColor = System.Drawing.Color.Black;
            this.m_PositionLatLongBox.DecimalLatitude = 0D;
            this.m_PositionLatLongBox.DecimalLongitude = 0D;
            this.m_PositionLatLongBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_PositionLatLongBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_PositionLatLongBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PositionLatLongBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PositionLatLongBox.HighlightOnUserModify = true;
            this.m_PositionLatLongBox.Location = new System.Drawing.Point(8, 21);
            this.m_PositionLatLongBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PositionLatLongBox.Name = "m_PositionLatLongBox";
            this.m_PositionLatLongBox.ReadOnly = true;
            this.m_PositionLatLongBox.Size = new System.Drawing.Size(278, 62);
            this.m_PositionLatLongBox.TabIndex = 82;
            this.m_PositionLatLongBox.UserModified = false;
            this.m_PositionLatLongBox.Valid = true;
            // 
            // m_PositionDepthBox
            // 
            this.m_PositionDepthBox.AutoSize = true;
            this.m_PositionDepthBox.BackColor = System.Drawing.Color.Black;
            this.m_PositionDepthBox.DecimalPlaces = 1;
            this.m_PositionDepthBox.Depth = double.NaN;
            this.m_PositionDepthBox.DepthLabel = "Depth";
            this.m_PositionDepthBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_PositionDepthBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PositionDepthBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PositionDepthBox.HighlightOnUserModify = true;
            this.m_PositionDepthBox.Location = new System.Drawing.Point(14, 93);
            this.m_PositionDepthBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PositionDepthBox.Name = "m_PositionDepthBox";
            this.m_PositionDepthBox.ReadOnly = true;
            this.m_PositionDepthBox.Size = new System.Drawing.Size(163, 26);
            this.m_PositionDepthBox.TabIndex = 1;
            this.m_PositionDepthBox.UserModified = false;
            this.m_PositionDepthBox.Valid = false;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.m_OrientationAHRSPitchRollBox);
            this.groupBox6.Controls.Add(this.m_OrientationAHRSHeadingBox);
            this.groupBox6.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox6.Location = new System.Drawing.Point(16, 19);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(166, 133);
            this.groupBox6.TabIndex = 80;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "AHRS";
            // 
            // m_OrientationAHRSPitchRollBox
            // 
            this.m_OrientationAHRSPitchRollBox.AutoSize = true;
            this.m_OrientationAHRSPitchRollBox.BackColor = System.Drawing.Color.Black;
            this.m_OrientationAHRSPitchRollBox.DecimalPlaces = 3;
            this.m_OrientationAHRSPitchRollBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_OrientationAHRSPitchRollBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OrientationAHRSPitchRollBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OrientationAHRSPitchRollBox.HighlightOnUserModify = true;
            this.m_OrientationAHRSPitchRollBox.Location = new System.Drawing.Point(8, 57);
            this.m_OrientationAHRSPitchRollBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_OrientationAHRSPitchRollBox.MaxValue = 45D;
            this.m_OrientationAHRSPitchRollBox.MinValue = -45D;
            this.m_OrientationAHRSPitchRollBox.Name = "m_OrientationAHRSPitchRollBox";
            this.m_OrientationAHRSPitchRollBox.Pitch = double.NaN;
            this.m_OrientationAHRSPitchRollBox.PitchLabel = "Roll";
            this.m_OrientationAHRSPitchRollBox.PitchReadOnly = true;
            this.m_OrientationAHRSPitchRollBox.PitchValid = false;
            this.m_OrientationAHRSPitchRollBox.ReadOnly = true;
            this.m_OrientationAHRSPitchRollBox.Roll = double.NaN;
            this.m_OrientationAHRSPitchRollBox.RollLabel = "Pitch";
            this.m_OrientationAHRSPitchRollBox.RollReadOnly = true;
            this.m_OrientationAHRSPitchRollBox.RollValid = false;
            this.m_OrientationAHRSPitchRollBox.Size = new System.Drawing.Size(151, 62);
            this.m_OrientationAHRSPitchRollBox.TabIndex = 1;
            this.m_OrientationAHRSPitchRollBox.UserModified = false;
            this.m_OrientationAHRSPitchRollBox.Valid = false;
            // 
            // m_OrientationAHRSHeadingBox
            // 
            this.m_OrientationAHRSHeadingBox.AutoSize = true;
            this.m_OrientationAHRSHeadingBox.BackColor = System.Drawing.Color.Black;
            this.m_OrientationAHRSHeadingBox.DecimalPlaces = 2;
            this.m_OrientationAHRSHeadingBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_OrientationAHRSHeadingBox.Heading = double.NaN;
            this.m_OrientationAHRSHeadingBox.HeadingLabel = "Heading";
            this.m_OrientationAHRSHeadingBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OrientationAHRSHeadingBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OrientationAHRSHeadingBox.HighlightOnUserModify = true;
            this.m_OrientationAHRSHeadingBox.Location = new System.Drawing.Point(8, 21);
            this.m_OrientationAHRSHeadingBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_OrientationAHRSHeadingBox.MaxValue = 359.9999999999D;
            this.m_OrientationAHRSHeadingBox.MinValue = 0D;
            this.m_OrientationAHRSHeadingBox.Name = "m_OrientationAHRSHeadingBox";
            this.m_OrientationAHRSHeadingBox.ReadOnly = true;
            this.m_OrientationAHRSHeadingBox.Size = new System.Drawing.Size(151, 26);
            this.m_OrientationAHRSHeadingBox.TabIndex = 0;
            this.m_OrientationAHRSHeadingBox.UserModified = false;
            this.m_OrientationAHRSHeadingBox.Valid = false;
            // 
            // m_VelocityEastSpeedBox
            // 
            this.m_VelocityEastSpeedBox.AutoSize = true;
            this.m_VelocityEastSpeedBox.BackColor = System.Drawing.Color.Black;
            this.m_VelocityEastSpeedBox.DecimalPlaces = 2;
            this.m_VelocityEastSpeedBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_VelocityEastSpeedBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_VelocityEastSpeedBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VelocityEastSpeedBox.HighlightOnUserModify = true;
            this.m_VelocityEastSpeedBox.Location = new System.Drawing.Point(7, 21);
            this.m_VelocityEastSpeedBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_VelocityEastSpeedBox.MaxValue = 1000D;
            this.m_VelocityEastSpeedBox.MinValue = -1000D;
            this.m_VelocityEastSpeedBox.Name = "m_VelocityEastSpeedBox";
            this.m_VelocityEastSpeedBox.ReadOnly = true;
            this.m_VelocityEastSpeedBox.Size = new System.Drawing.Size(157, 26);
            this.m_VelocityEastSpeedBox.Speed = double.NaN;
            this.m_VelocityEastSpeedBox.SpeedLabel = "East";
            this.m_VelocityEastSpeedBox.TabIndex = 82;
            this.m_VelocityEastSpeedBox.UserModified = false;
            this.m_VelocityEastSpeedBox.Valid = false;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.m_VelocityDownSpeedBox);
            this.groupBox7.Controls.Add(this.m_VelocityNorthSpeedBox);
            this.groupBox7.Controls.Add(this.m_VelocityEastSpeedBox);
            this.groupBox7.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox7.Location = new System.Drawing.Point(16, 19);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(170, 133);
            this.groupBox7.TabIndex = 80;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "INS";
            // 
            // m_VelocityDownSpeedBox
            // 
            this.m_VelocityDownSpeedBox.AutoSize = true;
            this.m_VelocityDownSpeedBox.BackColor = System.Drawing.Color.Black;
            this.m_VelocityDownSpeedBox.DecimalPlaces = 2;
            this.m_VelocityDownSpeedBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_VelocityDownSpeedBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_VelocityDownSpeedBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VelocityDownSpeedBox.HighlightOnUserModify = true;
            this.m_VelocityDownSpeedBox.Location = new System.Drawing.Point(7, 93);
            this.m_VelocityDownSpeedBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_VelocityDownSpeedBox.MaxValue = 1000D;
            this.m_VelocityDownSpeedBox.MinValue = -1000D;
            this.m_VelocityDownSpeedBox.Name = "m_VelocityDownSpeedBox";
            this.m_VelocityDownSpeedBox.ReadOnly = true;
            this.m_VelocityDownSpeedBox.Size = new System.Drawing.Size(157, 26);
            this.m_VelocityDownSpeedBox.Speed = double.NaN;
            this.m_VelocityDownSpeedBox.SpeedLabel = "Down";
            this.m_VelocityDownSpeedBox.TabIndex = 82;
            this.m_VelocityDownSpeedBox.UserModified = false;
            this.m_VelocityDownSpeedBox.Valid = false;
            // 
            // m_VelocityNorthSpeedBox
            // 
            this.m_VelocityNorthSpeedBox.AutoSize = true;
            this.m_VelocityNorthSpeedBox.BackColor = System.Drawing.Color.Black;
            this.m_VelocityNorthSpeedBox.DecimalPlaces = 2;
            this.m_VelocityNorthSpeedBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_VelocityNorthSpeedBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_VelocityNorthSpeedBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_VelocityNorthSpeedBox.HighlightOnUserModify = true;
            this.m_VelocityNorthSpeedBox.Location = new System.Drawing.Point(7, 57);
            this.m_VelocityNorthSpeedBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_VelocityNorthSpeedBox.MaxValue = 1000D;
            this.m_VelocityNorthSpeedBox.MinValue = -1000D;
            this.m_VelocityNorthSpeedBox.Name = "m_VelocityNorthSpeedBox";
            this.m_VelocityNorthSpeedBox.ReadOnly = true;
            this.m_VelocityNorthSpeedBox.Size = new System.Drawing.Size(157, 26);
            this.m_VelocityNorthSpeedBox.Speed = double.NaN;
            this.m_VelocityNorthSpeedBox.SpeedLabel = "North";
            this.m_VelocityNorthSpeedBox.TabIndex = 82;
            this.m_VelocityNorthSpeedBox.UserModified = false;
            this.m_VelocityNorthSpeedBox.Valid = false;
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.m_OrientationINSPitchRollBox);
            this.groupBox9.Controls.Add(this.m_OrientationINSHeadingBox);
            this.groupBox9.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox9.Location = new System.Drawing.Point(188, 19);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(166, 133);
            this.groupBox9.TabIndex = 80;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "INS";
            // 
            // m_OrientationINSPitchRollBox
            // 
            this.m_OrientationINSPitchRollBox.AutoSize = true;
            this.m_OrientationINSPitchRollBox.BackColor = System.Drawing.Color.Black;
            this.m_OrientationINSPitchRollBox.DecimalPlaces = 3;
            this.m_OrientationINSPitchRollBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_OrientationINSPitchRollBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OrientationINSPitchRollBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OrientationINSPitchRollBox.HighlightOnUserModify = true;
            this.m_OrientationINSPitchRollBox.Location = new System.Drawing.Point(8, 57);
            this.m_OrientationINSPitchRollBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_OrientationINSPitchRollBox.MaxValue = 45D;
            this.m_OrientationINSPitchRollBox.MinValue = -45D;
            this.m_OrientationINSPitchRollBox.Name = "m_OrientationINSPitchRollBox";
            this.m_OrientationINSPitchRollBox.Pitch = double.NaN;
            this.m_OrientationINSPitchRollBox.PitchLabel = "Roll";
            this.m_OrientationINSPitchRollBox.PitchReadOnly = true;
            this.m_OrientationINSPitchRollBox.PitchValid = false;
            this.m_OrientationINSPitchRollBox.ReadOnly = true;
            this.m_OrientationINSPitchRollBox.Roll = double.NaN;
            this.m_OrientationINSPitchRollBox.RollLabel = "Pitch";
            this.m_OrientationINSPitchRollBox.RollReadOnly = true;
            this.m_OrientationINSPitchRollBox.RollValid = false;
            this.m_OrientationINSPitchRollBox.Size = new System.Drawing.Size(151, 62);
            this.m_OrientationINSPitchRollBox.TabIndex = 1;
            this.m_OrientationINSPitchRollBox.UserModified = false;
            this.m_OrientationINSPitchRollBox.Valid = false;
            // 
            // m_OrientationINSHeadingBox
            // 
            this.m_OrientationINSHeadingBox.AutoSize = true;
            this.m_OrientationINSHeadingBox.BackColor = System.Drawing.Color.Black;
            this.m_OrientationINSHeadingBox.DecimalPlaces = 2;
            this.m_OrientationINSHeadingBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_OrientationINSHeadingBox.Heading = double.NaN;
            this.m_OrientationINSHeadingBox.HeadingLabel = "Heading";
            this.m_OrientationINSHeadingBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OrientationINSHeadingBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OrientationINSHeadingBox.HighlightOnUserModify = true;
            this.m_OrientationINSHeadingBox.Location = new System.Drawing.Point(8, 21);
            this.m_OrientationINSHeadingBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_OrientationINSHeadingBox.MaxValue = 359.9999999999D;
            this.m_OrientationINSHeadingBox.MinValue = 0D;
            this.m_OrientationINSHeadingBox.Name = "m_OrientationINSHeadingBox";
            this.m_OrientationINSHeadingBox.ReadOnly = true;
            this.m_OrientationINSHeadingBox.Size = new System.Drawing.Size(151, 26);
            this.m_OrientationINSHeadingBox.TabIndex = 0;
            this.m_OrientationINSHeadingBox.UserModified = false;
            this.m_OrientationINSHeadingBox.Valid = false;
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.m_OrientationDeltaPitchRollBox);
            this.groupBox10.Controls.Add(this.m_OrientationDeltaHeadingBox);
            this.groupBox10.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox10.Location = new System.Drawing.Point(188, 160);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(166, 133);
            this.groupBox10.TabIndex = 80;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Difference:  INS - AHRS";
            // 
            // m_OrientationDeltaPitchRollBox
            // 
            this.m_OrientationDeltaPitchRollBox.AutoSize = true;
            this.m_OrientationDeltaPitchRollBox.BackColor = System.Drawing.Color.Black;
            this.m_OrientationDeltaPitchRollBox.DecimalPlaces = 3;
            this.m_OrientationDeltaPitchRollBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_OrientationDeltaPitchRollBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OrientationDeltaPitchRollBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OrientationDeltaPitchRollBox.HighlightOnUserModify = true;
            this.m_OrientationDeltaPitchRollBox.Location = new System.Drawing.Point(8, 57);
            this.m_OrientationDeltaPitchRollBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_OrientationDeltaPitchRollBox.MaxValue = 180D;
            this.m_OrientationDeltaPitchRollBox.MinValue = -180D;
            this.m_OrientationDeltaPitchRollBox.Name = "m_OrientationDeltaPitchRollBox";
            this.m_OrientationDeltaPitchRollBox.Pitch = double.NaN;
            this.m_OrientationDeltaPitchRollBox.PitchLabel = "Roll";
            this.m_OrientationDeltaPitchRollBox.PitchReadOnly = true;
            this.m_OrientationDeltaPitchRollBox.PitchValid = false;
            this.m_OrientationDeltaPitchRollBox.ReadOnly = true;
            this.m_OrientationDeltaPitchRollBox.Roll = double.NaN;
            this.m_OrientationDeltaPitchRollBox.RollLabel = "Pitch";
            this.m_OrientationDeltaPitchRollBox.RollReadOnly = true;
            this.m_OrientationDeltaPitchRollBox.RollValid = false;
            this.m_OrientationDeltaPitchRollBox.Size = new System.Drawing.Size(151, 62);
            this.m_OrientationDeltaPitchRollBox.TabIndex = 1;
            this.m_OrientationDeltaPitchRollBox.UserModified = false;
            this.m_OrientationDeltaPitchRollBox.Valid = false;
            // 
            // m_OrientationDeltaHeadingBox
            // 
            this.m_OrientationDeltaHeadingBox.AutoSize = true;
            this.m_OrientationDeltaHeadingBox.BackColor = System.Drawing.Color.Black;
            this.m_OrientationDeltaHeadingBox.DecimalPlaces = 3;
            this.m_OrientationDeltaHeadingBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_OrientationDeltaHeadingBox.Heading = double.NaN;
            this.m_OrientationDeltaHeadingBox.HeadingLabel = "Heading";
            this.m_OrientationDeltaHeadingBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OrientationDeltaHeadingBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OrientationDeltaHeadingBox.HighlightOnUserModify = true;
            this.m_OrientationDeltaHeadingBox.Location = new System.Drawing.Point(8, 21);
            this.m_OrientationDeltaHeadingBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_OrientationDeltaHeadingBox.MaxValue = 360D;
            this.m_OrientationDeltaHeadingBox.MinValue = -360D;
            this.m_OrientationDeltaHeadingBox.Name = "m_OrientationDeltaHeadingBox";
            this.m_OrientationDeltaHeadingBox.ReadOnly = true;
            this.m_OrientationDeltaHeadingBox.Size = new System.Drawing.Size(151, 26);
            this.m_OrientationDeltaHeadingBox.TabIndex = 0;
            this.m_OrientationDeltaHeadingBox.UserModified = false;
            this.m_OrientationDeltaHeadingBox.Valid = false;
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.groupBox6);
            this.groupBox11.Controls.Add(this.groupBox9);
            this.groupBox11.Controls.Add(this.groupBox10);
            this.groupBox11.Controls.Add(this.groupBox4);
            this.groupBox11.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox11.Location = new System.Drawing.Point(558, 12);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(369, 306);
            this.groupBox11.TabIndex = 80;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Orientation";
            // 
            // groupBox12
            // 
            this.groupBox12.Controls.Add(this.groupBox7);
            this.groupBox12.Controls.Add(this.groupBox2);
            this.groupBox12.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox12.Location = new System.Drawing.Point(348, 12);
            this.groupBox12.Name = "groupBox12";
            this.groupBox12.Size = new System.Drawing.Size(200, 306);
            this.groupBox12.TabIndex = 80;
            this.groupBox12.TabStop = false;
            this.groupBox12.Text = "Velocity";
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.groupBox5);
            this.groupBox13.Controls.Add(this.groupBox1);
            this.groupBox13.Controls.Add(this.groupBox15);
            this.groupBox13.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox13.Location = new System.Drawing.Point(12, 12);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(326, 372);
            this.groupBox13.TabIndex = 80;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Position";
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.m_PositionINStoGPSDistanceBox);
            this.groupBox15.Controls.Add(this.standardLabel8);
            this.groupBox15.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox15.Location = new System.Drawing.Point(14, 299);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Size = new System.Drawing.Size(301, 60);
            this.groupBox15.TabIndex = 80;
            this.groupBox15.TabStop = false;
            this.groupBox15.Text = "INS - GNSS";
            // 
            // m_PositionINStoGPSDistanceBox
            // 
            this.m_PositionINStoGPSDistanceBox.AutoSize = true;
            this.m_PositionINStoGPSDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_PositionINStoGPSDistanceBox.DecimalPlaces = 3;
            this.m_PositionINStoGPSDistanceBox.Distance = double.NaN;
            this.m_PositionINStoGPSDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_PositionINStoGPSDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PositionINStoGPSDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PositionINStoGPSDistanceBox.HighlightOnUserModify = true;
            this.m_PositionINStoGPSDistanceBox.Location = new System.Drawing.Point(153, 21);
            this.m_PositionINStoGPSDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PositionINStoGPSDistanceBox.MaxValue = 10000000D;
            this.m_PositionINStoGPSDistanceBox.MinValue = -10000000D;
            this.m_PositionINStoGPSDistanceBox.Name = "m_PositionINStoGPSDistanceBox";
            this.m_PositionINStoGPSDistanceBox.ReadOnly = true;
            this.m_PositionINStoGPSDistanceBox.Size = new System.Drawing.Size(137, 26);
            this.m_PositionINStoGPSDistanceBox.TabIndex = 18;
            this.m_PositionINStoGPSDistanceBox.UserModified = false;
            this.m_PositionINStoGPSDistanceBox.Valid = false;
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(23, 27);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(122, 15);
            this.standardLabel8.TabIndex = 5;
            this.standardLabel8.Text = "Horizontal Difference";
            // 
            // groupBox14
            // 
            this.groupBox14.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox14.Controls.Add(this.m_TimeSinceLastFieldUpdateSecondsNumericBox);
            this.groupBox14.Controls.Add(this.standardLabel7);
            this.groupBox14.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox14.Location = new System.Drawing.Point(12, 564);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new System.Drawing.Size(205, 61);
            this.groupBox14.TabIndex = 81;
            this.groupBox14.TabStop = false;
            this.groupBox14.Text = "Time Since Last Lat/Long Update";
            // 
            // m_TimeSinceLastFieldUpdateSecondsNumericBox
            // 
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.AllowNegative = true;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.DecimalPlaces = 0;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.HighlightOnUserModify = true;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.InvalidValue = "";
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.Location = new System.Drawing.Point(69, 21);
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.MaxValue = 9999D;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.MinValue = 0D;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.Name = "m_TimeSinceLastFieldUpdateSecondsNumericBox";
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.ReadOnly = true;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.Size = new System.Drawing.Size(84, 26);
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.TabIndex = 19;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.UserModified = false;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.Valid = false;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.Value = double.NaN;
            this.m_TimeSinceLastFieldUpdateSecondsNumericBox.WordWrap = false;
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(160, 26);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(32, 15);
            this.standardLabel7.TabIndex = 10;
            this.standardLabel7.Text = "secs";
            // 
            // groupBox16
            // 
            this.groupBox16.Controls.Add(this.m_BiasGyroZnumericBox);
            this.groupBox16.Controls.Add(this.standardLabel19);
            this.groupBox16.Controls.Add(this.m_BiasGyroYnumericBox);
            this.groupBox16.Controls.Add(this.standardLabel17);
            this.groupBox16.Controls.Add(this.standardLabel18);
            this.groupBox16.Controls.Add(this.m_BiasGyroXnumericBox);
            this.groupBox16.Controls.Add(this.standardLabel16);
            this.groupBox16.Controls.Add(this.standardLabel9);
            this.groupBox16.Controls.Add(this.standardLabel15);
            this.groupBox16.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox16.Location = new System.Drawing.Point(14, 19);
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Size = new System.Drawing.Size(147, 132);
            this.groupBox16.TabIndex = 80;
            this.groupBox16.TabStop = false;
            this.groupBox16.Text = "Gyro";
            // 
            // m_BiasGyroZnumericBox
            // 
            this.m_BiasGyroZnumericBox.AllowNegative = true;
            this.m_BiasGyroZnumericBox.BackColor = System.Drawing.Color.Black;
            this.m_BiasGyroZnumericBox.DecimalPlaces = 5;
            this.m_BiasGyroZnumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_BiasGyroZnumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BiasGyroZnumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_BiasGyroZnumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BiasGyroZnumericBox.HighlightOnUserModify = true;
            this.m_BiasGyroZnumericBox.InvalidValue = "";
            this.m_BiasGyroZnumericBox.Location = new System.Drawing.Point(34, 93);
            this.m_BiasGyroZnumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BiasGyroZnumericBox.MaxValue = 1000D;
            this.m_BiasGyroZnumericBox.MinValue = -1000D;
            this.m_BiasGyroZnumericBox.Name = "m_BiasGyroZnumericBox";
            this.m_BiasGyroZnumericBox.ReadOnly = true;
            this.m_BiasGyroZnumericBox.Size = new System.Drawing.Size(78, 26);
            this.m_BiasGyroZnumericBox.TabIndex = 19;
            this.m_BiasGyroZnumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_BiasGyroZnumericBox.UserModified = false;
            this.m_BiasGyroZnumericBox.Valid = false;
            this.m_BiasGyroZnumericBox.Value = double.NaN;
            this.m_BiasGyroZnumericBox.WordWrap = false;
            // 
            // standardLabel19
            // 
            this.standardLabel19.AutoSize = true;
            this.standardLabel19.BackColor = System.Drawing.Color.Black;
            this.standardLabel19.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel19.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel19.Location = new System.Drawing.Point(11, 98);
            this.standardLabel19.Name = "standardLabel19";
            this.standardLabel19.Size = new System.Drawing.Size(14, 15);
            this.standardLabel19.TabIndex = 8;
            this.standardLabel19.Text = "Z";
            this.standardLabel19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_BiasGyroYnumericBox
            // 
            this.m_BiasGyroYnumericBox.AllowNegative = true;
            this.m_BiasGyroYnumericBox.BackColor = System.Drawing.Color.Black;
            this.m_BiasGyroYnumericBox.DecimalPlaces = 5;
            this.m_BiasGyroYnumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_BiasGyroYnumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BiasGyroYnumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_BiasGyroYnumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BiasGyroYnumericBox.HighlightOnUserModify = true;
            this.m_BiasGyroYnumericBox.InvalidValue = "";
            this.m_BiasGyroYnumericBox.Location = new System.Drawing.Point(34, 57);
            this.m_BiasGyroYnumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BiasGyroYnumericBox.MaxValue = 1000D;
            this.m_BiasGyroYnumericBox.MinValue = -1000D;
            this.m_BiasGyroYnumericBox.Name = "m_BiasGyroYnumericBox";
            this.m_BiasGyroYnumericBox.ReadOnly = true;
            this.m_BiasGyroYnumericBox.Size = new System.Drawing.Size(78, 26);
            this.m_BiasGyroYnumericBox.TabIndex = 19;
            this.m_BiasGyroYnumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_BiasGyroYnumericBox.UserModified = false;
            this.m_BiasGyroYnumericBox.Valid = false;
            this.m_BiasGyroYnumericBox.Value = double.NaN;
            this.m_BiasGyroYnumericBox.WordWrap = false;
            // 
            // standardLabel17
            // 
            this.standardLabel17.AutoSize = true;
            this.standardLabel17.BackColor = System.Drawing.Color.Black;
            this.standardLabel17.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel17.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel17.Location = new System.Drawing.Point(11, 62);
            this.standardLabel17.Name = "standardLabel17";
            this.standardLabel17.Size = new System.Drawing.Size(14, 15);
            this.standardLabel17.TabIndex = 8;
            this.standardLabel17.Text = "Y";
            this.standardLabel17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // standardLabel18
            // 
            this.standardLabel18.AutoSize = true;
            this.standardLabel18.BackColor = System.Drawing.Color.Black;
            this.standardLabel18.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel18.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel18.Location = new System.Drawing.Point(114, 98);
            this.standardLabel18.Name = "standardLabel18";
            this.standardLabel18.Size = new System.Drawing.Size(26, 15);
            this.standardLabel18.TabIndex = 10;
            this.standardLabel18.Text = "°/hr";
            // 
            // m_BiasGyroXnumericBox
            // 
            this.m_BiasGyroXnumericBox.AllowNegative = true;
            this.m_BiasGyroXnumericBox.BackColor = System.Drawing.Color.Black;
            this.m_BiasGyroXnumericBox.DecimalPlaces = 5;
            this.m_BiasGyroXnumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_BiasGyroXnumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BiasGyroXnumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_BiasGyroXnumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BiasGyroXnumericBox.HighlightOnUserModify = true;
            this.m_BiasGyroXnumericBox.InvalidValue = "";
            this.m_BiasGyroXnumericBox.Location = new System.Drawing.Point(34, 21);
            this.m_BiasGyroXnumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BiasGyroXnumericBox.MaxValue = 1000D;
            this.m_BiasGyroXnumericBox.MinValue = -1000D;
            this.m_BiasGyroXnumericBox.Name = "m_BiasGyroXnumericBox";
            this.m_BiasGyroXnumericBox.ReadOnly = true;
            this.m_BiasGyroXnumericBox.Size = new System.Drawing.Size(78, 26);
            this.m_BiasGyroXnumericBox.TabIndex = 19;
            this.m_BiasGyroXnumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_BiasGyroXnumericBox.UserModified = false;
            this.m_BiasGyroXnumericBox.Valid = false;
            this.m_BiasGyroXnumericBox.Value = double.NaN;
            this.m_BiasGyroXnumericBox.WordWrap = false;
            // 
            // standardLabel16
            // 
            this.standardLabel16.AutoSize = true;
            this.standardLabel16.BackColor = System.Drawing.Color.Black;
            this.standardLabel16.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel16.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel16.Location = new System.Drawing.Point(114, 62);
            this.standardLabel16.Name = "standardLabel16";
            this.standardLabel16.Size = new System.Drawing.Size(26, 15);
            this.standardLabel16.TabIndex = 10;
            this.standardLabel16.Text = "°/hr";
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(11, 26);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(15, 15);
            this.standardLabel9.TabIndex = 8;
            this.standardLabel9.Text = "X";
            this.standardLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // standardLabel15
            // 
            this.standardLabel15.AutoSize = true;
            this.standardLabel15.BackColor = System.Drawing.Color.Black;
            this.standardLabel15.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel15.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel15.Location = new System.Drawing.Point(114, 26);
            this.standardLabel15.Name = "standardLabel15";
            this.standardLabel15.Size = new System.Drawing.Size(26, 15);
            this.standardLabel15.TabIndex = 10;
            this.standardLabel15.Text = "°/hr";
            // 
            // groupBox17
            // 
            this.groupBox17.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox17.Controls.Add(this.groupBox18);
            this.groupBox17.Controls.Add(this.groupBox16);
            this.groupBox17.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox17.Location = new System.Drawing.Point(12, 390);
            this.groupBox17.Name = "groupBox17";
            this.groupBox17.Size = new System.Drawing.Size(326, 168);
            this.groupBox17.TabIndex = 81;
            this.groupBox17.TabStop = false;
            this.groupBox17.Text = "Biases";
            // 
            // groupBox18
            // 
            this.groupBox18.Controls.Add(this.m_BiasAccelZnumericBox);
            this.groupBox18.Controls.Add(this.standardLabel21);
            this.groupBox18.Controls.Add(this.m_BiasAccelYnumericBox);
            this.groupBox18.Controls.Add(this.standardLabel22);
            this.groupBox18.Controls.Add(this.standardLabel23);
            this.groupBox18.Controls.Add(this.m_BiasAccelXnumericBox);
            this.groupBox18.Controls.Add(this.standardLabel24);
            this.groupBox18.Controls.Add(this.standardLabel25);
            this.groupBox18.Controls.Add(this.standardLabel26);
            this.groupBox18.ForeColor = System.Drawing.Color.SteelBlue;
            this.groupBox18.Location = new System.Drawing.Point(167, 19);
            this.groupBox18.Name = "groupBox18";
            this.groupBox18.Size = new System.Drawing.Size(147, 132);
            this.groupBox18.TabIndex = 80;
            this.groupBox18.TabStop = false;
            this.groupBox18.Text = "Accelerometer";
            // 
            // m_BiasAccelZnumericBox
            // 
            this.m_BiasAccelZnumericBox.AllowNegative = true;
            this.m_BiasAccelZnumericBox.BackColor = System.Drawing.Color.Black;
            this.m_BiasAccelZnumericBox.DecimalPlaces = 1;
            this.m_BiasAccelZnumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_BiasAccelZnumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BiasAccelZnumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_BiasAccelZnumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BiasAccelZnumericBox.HighlightOnUserModify = true;
            this.m_BiasAccelZnumericBox.InvalidValue = "";
            this.m_BiasAccelZnumericBox.Location = new System.Drawing.Point(34, 93);
            this.m_BiasAccelZnumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BiasAccelZnumericBox.MaxValue = 10000000D;
            this.m_BiasAccelZnumericBox.MinValue = -10000000D;
            this.m_BiasAccelZnumericBox.Name = "m_BiasAccelZnumericBox";
            this.m_BiasAccelZnumericBox.ReadOnly = true;
            this.m_BiasAccelZnumericBox.Size = new System.Drawing.Size(78, 26);
            this.m_BiasAccelZnumericBox.TabIndex = 19;
            this.m_BiasAccelZnumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_BiasAccelZnumericBox.UserModified = false;
            this.m_BiasAccelZnumericBox.Valid = false;
            this.m_BiasAccelZnumericBox.Value = double.NaN;
            this.m_BiasAccelZnumericBox.WordWrap = false;
            // 
            // standardLabel21
            // 
            this.standardLabel21.AutoSize = true;
            this.standardLabel21.BackColor = System.Drawing.Color.Black;
            this.standardLabel21.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel21.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel21.Location = new System.Drawing.Point(11, 98);
            this.standardLabel21.Name = "standardLabel21";
            this.standardLabel21.Size = new System.Drawing.Size(14, 15);
            this.standardLabel21.TabIndex = 8;
            this.standardLabel21.Text = "Z";
            this.standardLabel21.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_BiasAccelYnumericBox
            // 
            this.m_BiasAccelYnumericBox.AllowNegative = true;
            this.m_BiasAccelYnumericBox.BackColor = System.Drawing.Color.Black;
            this.m_BiasAccelYnumericBox.DecimalPlaces = 1;
            this.m_BiasAccelYnumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_BiasAccelYnumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BiasAccelYnumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_BiasAccelYnumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BiasAccelYnumericBox.HighlightOnUserModify = true;
            this.m_BiasAccelYnumericBox.InvalidValue = "";
            this.m_BiasAccelYnumericBox.Location = new System.Drawing.Point(34, 57);
            this.m_BiasAccelYnumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BiasAccelYnumericBox.MaxValue = 10000000D;
            this.m_BiasAccelYnumericBox.MinValue = -10000000D;
            this.m_BiasAccelYnumericBox.Name = "m_BiasAccelYnumericBox";
            this.m_BiasAccelYnumericBox.ReadOnly = true;
            this.m_BiasAccelYnumericBox.Size = new System.Drawing.Size(78, 26);
            this.m_BiasAccelYnumericBox.TabIndex = 19;
            this.m_BiasAccelYnumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_BiasAccelYnumericBox.UserModified = false;
            this.m_BiasAccelYnumericBox.Valid = false;
            this.m_BiasAccelYnumericBox.Value = double.NaN;
            this.m_BiasAccelYnumericBox.WordWrap = false;
            // 
            // standardLabel22
            // 
            this.standardLabel22.AutoSize = true;
            this.standardLabel22.BackColor = System.Drawing.Color.Black;
            this.standardLabel22.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel22.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel22.Location = new System.Drawing.Point(11, 62);
            this.standardLabel22.Name = "standardLabel22";
            this.standardLabel22.Size = new System.Drawing.Size(14, 15);
            this.standardLabel22.TabIndex = 8;
            this.standardLabel22.Text = "Y";
            this.standardLabel22.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // standardLabel23
            // 
            this.standardLabel23.AutoSize = true;
            this.standardLabel23.BackColor = System.Drawing.Color.Black;
            this.standardLabel23.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel23.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel23.Location = new System.Drawing.Point(114, 98);
            this.standardLabel23.Name = "standardLabel23";
            this.standardLabel23.Size = new System.Drawing.Size(23, 15);
            this.standardLabel23.TabIndex = 10;
            this.standardLabel23.Text = "uG";
            // 
            // m_BiasAccelXnumericBox
            // 
            this.m_BiasAccelXnumericBox.AllowNegative = true;
            this.m_BiasAccelXnumericBox.BackColor = System.Drawing.Color.Black;
            this.m_BiasAccelXnumericBox.DecimalPlaces = 1;
            this.m_BiasAccelXnumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_BiasAccelXnumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BiasAccelXnumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_BiasAccelXnumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BiasAccelXnumericBox.HighlightOnUserModify = true;
            this.m_BiasAccelXnumericBox.InvalidValue = "";
            this.m_BiasAccelXnumericBox.Location = new System.Drawing.Point(34, 21);
            this.m_BiasAccelXnumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BiasAccelXnumericBox.MaxValue = 10000000D;
            this.m_BiasAccelXnumericBox.MinValue = -10000000D;
            this.m_BiasAccelXnumericBox.Name = "m_BiasAccelXnumericBox";
            this.m_BiasAccelXnumericBox.ReadOnly = true;
            this.m_BiasAccelXnumericBox.Size = new System.Drawing.Size(78, 26);
            this.m_BiasAccelXnumericBox.TabIndex = 19;
            this.m_BiasAccelXnumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_BiasAccelXnumericBox.UserModified = false;
            this.m_BiasAccelXnumericBox.Valid = false;
            this.m_BiasAccelXnumericBox.Value = double.NaN;
            this.m_BiasAccelXnumericBox.WordWrap = false;
            // 
            // standardLabel24
            // 
            this.standardLabel24.AutoSize = true;
            this.standardLabel24.BackColor = System.Drawing.Color.Black;
            this.standardLabel24.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel24.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel24.Location = new System.Drawing.Point(114, 62);
            this.standardLabel24.Name = "standardLabel24";
            this.standardLabel24.Size = new System.Drawing.Size(23, 15);
            this.standardLabel24.TabIndex = 10;
            this.standardLabel24.Text = "uG";
            // 
            // standardLabel25
            // 
            this.standardLabel25.AutoSize = true;
            this.standardLabel25.BackColor = System.Drawing.Color.Black;
            this.standardLabel25.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel25.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel25.Location = new System.Drawing.Point(11, 26);
            this.standardLabel25.Name = "standardLabel25";
            this.standardLabel25.Size = new System.Drawing.Size(15, 15);
            this.standardLabel25.TabIndex = 8;
            this.standardLabel25.Text = "X";
            this.standardLabel25.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // standardLabel26
            // 
            this.standardLabel26.AutoSize = true;
            this.standardLabel26.BackColor = System.Drawing.Color.Black;
            this.standardLabel26.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel26.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel26.Location = new System.Drawing.Point(114, 26);
            this.standardLabel26.Name = "standardLabel26";
            this.standardLabel26.Size = new System.Drawing.Size(23, 15);
            this.standardLabel26.TabIndex = 10;
            this.standardLabel26.Text = "uG";
            // 
            // INSForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(940, 638);
            this.Controls.Add(this.groupBox17);
            this.Controls.Add(this.groupBox13);
            this.Controls.Add(this.groupBox12);
            this.Controls.Add(this.m_ApplyButton);
            this.Controls.Add(this.groupBox11);
            this.Controls.Add(this.groupBox14);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "INSForm";
            this.Text = "Lodestar Statistics";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.INSForm_FormClosing);
            this.Controls.SetChildIndex(this.groupBox3, 0);
            this.Controls.SetChildIndex(this.groupBox14, 0);
            this.Controls.SetChildIndex(this.groupBox11, 0);
            this.Controls.SetChildIndex(this.m_ApplyButton, 0);
            this.Controls.SetChildIndex(this.groupBox12, 0);
            this.Controls.SetChildIndex(this.groupBox13, 0);
            this.Controls.SetChildIndex(this.groupBox17, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.groupBox11.ResumeLayout(false);
            this.groupBox12.ResumeLayout(false);
            this.groupBox13.ResumeLayout(false);
            this.groupBox15.ResumeLayout(false);
            this.groupBox15.PerformLayout();
            this.groupBox14.ResumeLayout(false);
            this.groupBox14.PerformLayout();
            this.groupBox16.ResumeLayout(false);
            this.groupBox16.PerformLayout();
            this.groupBox17.ResumeLayout(false);
            this.groupBox18.ResumeLayout(false);
            this.groupBox18.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Stays null in the code shown, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Protected, unlike most controls here; the constructor gives it its image and the
        /// modified-control events enable it.
        /// </summary>
        protected StandardButton m_ApplyButton;
        /// <summary>
        /// Velocity quality group holding the RMS and Down error boxes.
        /// </summary>
        private StandardGroupBox groupBox2;
        /// <summary>
        /// Position quality group holding the error ellipse and depth error boxes.
        /// </summary>
        private StandardGroupBox groupBox1;
        /// <summary>
        /// Shows DepthError from navigation quality observations.
        /// </summary>
        private SimpleDistanceBox m_PositionQualityDepthDistanceBox;
        protected StandardLabel standardLabel3;
        /// <summary>
        /// Acoustic Aiding group; it contains the observation status group with both history
        /// labels.
        /// </summary>
        private StandardGroupBox groupBox3;
        /// <summary>
        /// Orientation quality group with the heading and level error boxes.
        /// </summary>
        private StandardGroupBox groupBox4;
        /// <summary>
        /// Position group for INS lat/long and depth.
        /// </summary>
        private StandardGroupBox groupBox5;
        /// <summary>
        /// Heading error as received from navigation quality observations.
        /// </summary>
        private HeadingBox m_OrientationQualityHeadingBox;
        /// <summary>
        /// Holds one value for both axes: the larger of the north and east level errors.
        /// </summary>
        private NumericBox m_OrientationQualityPitchRollBox;
        /// <summary>
        /// Degree sign after the roll/pitch error box.
        /// </summary>
        protected StandardLabel standardLabel5;
        protected StandardLabel standardLabel4;
        /// <summary>
        /// Shows the negated altitude from lat/long observations.
        /// </summary>
        private DepthBox m_PositionDepthBox;
        private StandardGroupBox groupBox6;
        /// <summary>
        /// AHRS attitude written from GyroCompassed observations.
        /// </summary>
        private PitchRollBox m_OrientationAHRSPitchRollBox;
        private HeadingBox m_OrientationAHRSHeadingBox;
        /// <summary>
        /// Receives velocity X.
        /// </summary>
        private SpeedBox m_VelocityEastSpeedBox;
        private StandardGroupBox groupBox7;
        /// <summary>
        /// Receives velocity Z.
        /// </summary>
        private SpeedBox m_VelocityDownSpeedBox;
        /// <summary>
        /// Receives velocity Y.
        /// </summary>
        private SpeedBox m_VelocityNorthSpeedBox;
        protected StandardLabel standardLabel6;
        /// <summary>
        /// Total acoustic observations kept in the last minute, set by UpdateAcceptedMUSBLFields.
        /// </summary>
        private NumericBox m_AcousticAidingAcousticObsNumericBox;
        /// <summary>
        /// Those of the total with RejectCode 0.
        /// </summary>
        private NumericBox m_AcousticAidingProcessedObsNumericBox;
        /// <summary>
        /// Processed caption placed before the accepted-count box.
        /// </summary>
        protected StandardLabel standardLabel14;
        /// <summary>
        /// Aiding age from lat/long observations, rounded to a whole number.
        /// </summary>
        private NumericBox m_AcousticAidingTimeSinceLastUpdateNumericBox;
        /// <summary>
        /// Caption ending the sentence the boxes form: processed count, out of, total count,
        /// acoustic observations in last minute.
        /// </summary>
        protected StandardLabel standardLabel20;
        /// <summary>
        /// Sits between the accepted box on the left and the total box on the right.
        /// </summary>
        protected StandardLabel standardLabel13;
        protected StandardLabel standardLabel11;
        protected StandardLabel standardLabel12;
        /// <summary>
        /// VelocityDownError as received.
        /// </summary>
        private SpeedBox m_VelocityQualityDownSpeedBox;
        /// <summary>
        /// RSS of the major and minor velocity errors.
        /// </summary>
        private SpeedBox m_VelocityQualityRMSSpeedBox;
        /// <summary>
        /// Direction of the major error axis, in a box limited to 0 to 360.
        /// </summary>
        private NumericBox m_PositionQualityMajorDirectionNumericBox;
        /// <summary>
        /// RSS of the major and minor position errors.
        /// </summary>
        private SimpleDistanceBox m_PositionQuality1DRMSDistanceBox;
        /// <summary>
        /// Semi-major position error as received.
        /// </summary>
        private SimpleDistanceBox m_PositionQualityMajorDistanceBox;
        protected StandardLabel standardLabel2;
        protected StandardLabel standardLabel1;
        /// <summary>
        /// Degree sign after the major-axis direction box.
        /// </summary>
        protected StandardLabel standardLabel10;
        /// <summary>
        /// Fixed caption Semi Maj.; this form never changes it, and the title is set through Text
        /// instead.
        /// </summary>
        protected StandardLabel m_NameLabel;
        /// <summary>
        /// Semi-minor position error as received.
        /// </summary>
        private SimpleDistanceBox m_PositionQualityMinorDistanceBox;
        /// <summary>
        /// Shows NaN from ClearAllFields until the first lat/long arrives.
        /// </summary>
        private LatitudeLongitude m_PositionLatLongBox;
        /// <summary>
        /// Observation Status group holding the current and history labels.
        /// </summary>
        private StandardGroupBox groupBox8;
        private StandardGroupBox groupBox9;
        /// <summary>
        /// INS attitude written from MotionReferenceUnit observations.
        /// </summary>
        private PitchRollBox m_OrientationINSPitchRollBox;
        private HeadingBox m_OrientationINSHeadingBox;
        private StandardGroupBox groupBox10;
        /// <summary>
        /// Pitch and roll differences, INS minus AHRS, in a box bounded -180 to 180.
        /// </summary>
        private PitchRollBox m_OrientationDeltaPitchRollBox;
        /// <summary>
        /// Heading difference from PRHHistory, in a box bounded -360 to 360.
        /// </summary>
        private HeadingBox m_OrientationDeltaHeadingBox;
        /// <summary>
        /// Orientation group holding the AHRS, INS, difference and quality groups.
        /// </summary>
        private StandardGroupBox groupBox11;
        /// <summary>
        /// Velocity group holding the INS and quality groups.
        /// </summary>
        private StandardGroupBox groupBox12;
        /// <summary>
        /// Position group holding the INS, quality and INS - GNSS groups.
        /// </summary>
        private StandardGroupBox groupBox13;
        /// <summary>
        /// Time-since-lat/long group, anchored to the bottom right.
        /// </summary>
        private StandardGroupBox groupBox14;
        /// <summary>
        /// Fed only by the timer, as the difference between the second count and the mark left by
        /// the last lat/long observation.
        /// </summary>
        private NumericBox m_TimeSinceLastFieldUpdateSecondsNumericBox;
        /// <summary>
        /// secs caption after the lat/long age box.
        /// </summary>
        protected StandardLabel standardLabel7;
        private StandardGroupBox groupBox15;
        /// <summary>
        /// Horizontal INS-to-GNSS distance; NaN whenever either last position is missing.
        /// </summary>
        private SimpleDistanceBox m_PositionINStoGPSDistanceBox;
        /// <summary>
        /// Horizontal Difference caption beside the INS-to-GNSS box.
        /// </summary>
        protected StandardLabel standardLabel8;
        private StandardGroupBox groupBox16;
        /// <summary>
        /// Gyro bias boxes receive values multiplied by the arcsecond factor, shown to five
        /// decimals.
        /// </summary>
        private NumericBox m_BiasGyroZnumericBox;
        protected StandardLabel standardLabel19;
        private NumericBox m_BiasGyroYnumericBox;
        protected StandardLabel standardLabel17;
        /// <summary>
        /// °/hr caption beside gyro Z.
        /// </summary>
        protected StandardLabel standardLabel18;
        private NumericBox m_BiasGyroXnumericBox;
        protected StandardLabel standardLabel16;
        /// <summary>
        /// X caption for gyro X.
        /// </summary>
        protected StandardLabel standardLabel9;
        protected StandardLabel standardLabel15;
        private StandardGroupBox groupBox17;
        private StandardGroupBox groupBox18;
        /// <summary>
        /// Accelerometer bias boxes receive values multiplied by the micro-g factor, shown to one
        /// decimal.
        /// </summary>
        private NumericBox m_BiasAccelZnumericBox;
        protected StandardLabel standardLabel21;
        private NumericBox m_BiasAccelYnumericBox;
        protected StandardLabel standardLabel22;
        protected StandardLabel standardLabel23;
        private NumericBox m_BiasAccelXnumericBox;
        protected StandardLabel standardLabel24;
        protected StandardLabel standardLabel25;
        /// <summary>
        /// uG caption beside accelerometer X.
        /// </summary>
        protected StandardLabel standardLabel26;
        /// <summary>
        /// Newest acoustic observation line, taken from slot 6 of the history array.
        /// </summary>
        private System.Windows.Forms.Label m_Current;
        /// <summary>
        /// The six older history lines, oldest first, separated by CRLF.
        /// </summary>
        private System.Windows.Forms.Label m_History;
    }
}
