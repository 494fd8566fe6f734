/*
 * Shows the transceiver reference frames held by an IReferenceFrameManager in a hosted combo,
 * keeping only those not cloaked and sorting them by name. Subscribe stores the manager, registers
 * three event handlers and fills the list. Each handler rebuilds the whole list through
 * UpdateTransceiversAvailable when an event touches a transceiver, and UnSubscribe detaches the
 * handlers again. Selection changes of the inner combo are passed on as SelectedIndexChanged.
 * Subscribe must come before any rebuild, because GetAllTransceivers reads the manager field it
 * sets.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.UI.Controls.Simple;

namespace Ixmebex.UIControls
{
    public partial class TransceiversComboControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set only by Subscribe and null until then; UnSubscribe detaches the handlers but keeps
        /// this reference.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;

        // Get the selected index from the sub-control TransceiversCombo
        public int SelectedIndex
        {
            get 
            {
                return cmbTransceivers.SelectedIndex; 
            }
        }

        /// <summary>
        /// Returns null both when nothing is selected and when the selected item is not an
        /// IDeviceReferenceFrame, because of the "as" cast.
        /// </summary>
        public IDeviceReferenceFrame SelectedItem
        {
            get
            {
                if (cmbTransceivers.SelectedIndex > -1)
                    return cmbTransceivers.SelectedItem as IDeviceReferenceFrame;
                return null;
            }
        }

        #region Events
        // Add a SelectedIndexChanged event
        public event EventHandler SelectedIndexChanged;
        #endregion Events

        /// <summary>
        /// InitializeComponent has to run first, because it creates cmbTransceivers, which the next
        /// lines cast and subscribe to.
        /// </summary>
        public TransceiversComboControl()
        {
            InitializeComponent();

            // Turn off the highlight
            ( cmbTransceivers as Ixmebex.UI.Helpers.UACBase ).HighlightOnUserModified = false;

            cmbTransceivers.SelectionChangedEvent += CmbTransceivers_SelectionChangedEvent;
        }

        /// <summary>
        /// Keeps only the UIDs whose runtime type is TransceiverDeviceUID and skips every other
        /// kind of reference frame UID.
        /// </summary>
        private IList<TransceiverDeviceUID> GetAllTransceivers()
        {
            IList<TransceiverDeviceUID> transceivers = new List<TransceiverDeviceUID>();

            foreach (ReferenceFrameUID uid in m_ReferenceFrameManager.GetAllReferenceFrames())
            {
                TransceiverDeviceUID tuid = uid as TransceiverDeviceUID;
                if (tuid != null)
                    transceivers.Add(tuid);
            }

            return transceivers;
        }

        /// <summary>
        /// Rebuilds the combo from scratch. With emptyList false the previous item is put back by
        /// reference after the refill. With emptyList true, or when nothing was selected, index 0
        /// is chosen instead. For example, if A, B and C are listed with B selected and B is
        /// renamed, the list is refilled and B is assigned back. An empty result leaves no
        /// selection.
        /// </summary>
        private void UpdateTransceiversAvailable( bool emptyList )
        {
            // Get the currently selected (if set)
            IReferenceFrame selectedRF = null;
            // Get the currently selected (if set)
            if (!emptyList)
                selectedRF = ( cmbTransceivers.SelectedItem == null ? null : cmbTransceivers.SelectedItem as IReferenceFrame );

            // Remove all
            cmbTransceivers.Items.Clear();
            if (m_ReferenceFrameManager == null)
            {
                return;
            }

            // Get all transceivers
            IList<TransceiverDeviceUID> factoryDevices = GetAllTransceivers();
            
            List<IReferenceFrame> refs = new List<IReferenceFrame>();

            foreach (TransceiverDeviceUID uid in factoryDevices)
            {
                // Each UID is looked up again so the frame's current Data.Cloak flag and name are
                // read; cloaked frames are left out of the list.
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(uid);

                // Is visible
                if(!rf.Data.Cloak)
                    refs.Add(rf);
            }

            // Orders the frames by string CompareTo on GetName(), so "Alpha" comes before "Beta".
            refs.Sort( (rf1, rf2) => rf1.GetName().CompareTo(rf2.GetName()) );

            foreach (IReferenceFrame rf in refs)
            {
                cmbTransceivers.Items.Add(rf);
            }
            
            // Restore the selection (if still there otherwise leave it)
            if (selectedRF != null)
                cmbTransceivers.SelectedItem = selectedRF;
            else if (cmbTransceivers.Items.Count > 0)
                cmbTransceivers.SelectedIndex = 0;
        }

        /// <summary>
        /// A null lease gives this object an unlimited remoting lifetime.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Refills the list and drops the current selection, so the first item becomes selected.
        /// Exceptions are logged and not rethrown.
        /// </summary>
        public void ForcePopulate()
        {
            try
            {
                UpdateTransceiversAvailable( true );
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Passes on the inner combo as the sender, with its WPF SelectionChangedEventArgs, to
        /// subscribers of SelectedIndexChanged.
        /// </summary>
        private void CmbTransceivers_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Send the event for this controls's change of selection
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(sender, e);
        }

        public void ReferenceFrameAddedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            try
            {
                // If FormHelper.InvokeRequired reports true, the same handler is queued with the
                // same arguments through BeginInvoke and this call returns. The list is only
                // rebuilt on the path where it reports false.
                if (Ixmebex.Helpers.FormHelper.InvokeRequired(this))
                {
                    Ixmebex.Helpers.FormHelper.BeginInvoke(
                        this,
                        new Generic.DataTypes.Primitives.BaseSuperDelegate(ReferenceFrameAddedHandler),
                        new object[] { sender, eaList });
                    return;
                }

                // Each added transceiver causes a full rebuild, so a batch that adds three
                // transceivers rebuilds the list three times.
                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameAddedEventArgs rfaEA = ea as ReferenceFrameAddedEventArgs;

                    if (rfaEA.UID is TransceiverDeviceUID)
                        UpdateTransceiversAvailable( false );
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameDeletedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            try
            {
                if (Ixmebex.Helpers.FormHelper.InvokeRequired(this))
                {
                    Ixmebex.Helpers.FormHelper.BeginInvoke(
                        this,
                        new Generic.DataTypes.Primitives.BaseSuperDelegate(ReferenceFrameDeletedHandler),
                        new object[] { sender, eaList });
                    return;
                }

                // An item in the batch may be a delete of a set of UIDs or a delete of all frames,
                // and each kind is tested with its own cast.
                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameDeletedEventArgs rfdEA = ea as ReferenceFrameDeletedEventArgs;
                    ReferenceFrameDeletedAllEventArgs rfdaEA = ea as ReferenceFrameDeletedAllEventArgs;

                    if (rfdEA != null)
                    {
                        foreach (ReferenceFrameUID rfUID in rfdEA.UIDs)
                        {
                            // Stops at the first transceiver UID, so a single delete event
                            // rebuilds the list at most once.
                            if (rfUID is TransceiverDeviceUID)
                            {
                                UpdateTransceiversAvailable( false );
                                break;
                            }
                        }
                    }
                    else if (rfdaEA != null)
                    {
                        // A delete of all frames always rebuilds the list, without checking any
                        // UIDs.
                        UpdateTransceiversAvailable( false );
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameChangedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            try
            {
                if (Ixmebex.Helpers.FormHelper.InvokeRequired(this))
                {
                    Ixmebex.Helpers.FormHelper.BeginInvoke(
                        this,
                        new Generic.DataTypes.Primitives.BaseSuperDelegate(ReferenceFrameChangedHandler),
                        new object[] { sender, eaList });
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameChangedEventArgs rfcEA = ea as ReferenceFrameChangedEventArgs;

                    // Only a transceiver change with ModifiedField bit 1 or bit 1024 set causes a
                    // rebuild. Changes to other fields, or to frames that are not transceivers,
                    // leave the list as it is.
                    if (rfcEA.UID is TransceiverDeviceUID &&
                        (((long)rfcEA.ModifiedField & 1L) != 0))
                        UpdateTransceiversAvailable( false );

                    else if (rfcEA.UID is TransceiverDeviceUID &&
                        (((long)rfcEA.ModifiedField & 1024L) != 0))
                        UpdateTransceiversAvailable( false );
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The handlers are registered with 0 as the second argument. The list is then filled once,
        /// keeping any current selection.
        /// </summary>
        public void Subscribe(
            IReferenceFrameManager iRFM)
        {
            m_ReferenceFrameManager = iRFM;

            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(
                    ReferenceFrameAddedHandler,
                    0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(
                    ReferenceFrameDeletedHandler,
                    0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(
                    ReferenceFrameChangedHandler,
                    0);
            }

            UpdateTransceiversAvailable( false );
        }

        /// <summary>
        /// Detaches the same three handlers, but leaves the listed items and the manager field
        /// unchanged.
        /// </summary>
        public void UnSubscribe()
        {
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(
                    ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(
                    ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(
                    ReferenceFrameChangedHandler);
            }
        }
    }

    /// <summary>
    /// Two named sizes, with the values 0 and 1.
    /// </summary>
    public enum ComboSize
    {
        Small = 0,
        Large = 1,
    }
}
