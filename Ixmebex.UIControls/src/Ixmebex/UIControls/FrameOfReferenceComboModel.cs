/*
 * Keeps the reference frame currently chosen in a frame-of-reference combo and notifies
 * subscribers each time a selection is applied. Callers pass either a numeric id or a UID. A
 * numeric id is resolved through the reference frame manager given to the constructor. When a call
 * comes from the user, the frame is also stored as the user's preferred frame, but only if the
 * product supports frames of reference. Both public setters end in one private method that updates
 * the stored selection and fires the change event. The event args carry the resulting frame, which
 * may be null, and subscribers attach through the SuperDelegate with a maximum notify rate.
 */
namespace Ixmebex.UIControls
{
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.UID;
    using System;

    /// <summary>
    /// Model for the Frame of Reference combo box.
    /// To use this Model first create an instance, then subscribe to the SelectedReferenceFrameChanged events.
    /// Note that some PC Decoders add string items to the combo box that don't translate
    /// to known frame-of-references (the last for example could be 'No Lever Arm').
    /// Please be advised that in these cases the FROCombo model will return null via the
    /// GetSelectedReferenceFrame() method. Please be aware of the return codes.
    /// </summary>
    public class FrameOfReferenceComboModel : IFrameOfReferenceComboModel
    {
        /// <summary>
        /// Reference to the Reference Frame Manager for the parent project.
        /// </summary>
        private readonly IReferenceFrameManager m_iRfm;

        /// <summary>
        /// This property is used to store the next combo item to be used,
        /// it's useful to accomadate for some of our naughty datagrams that
        /// send the FROCombo update before resetting the FROC items specific
        /// to that datagram type.
        /// </summary>
        public ReferenceFrameUID FrameOfReferenceToUseAfterNextUpdate { get; set; } // Can be set to null, hence a Property not UID.

        /// <summary>
        /// The selected reference frame... may be null throughout application
        /// lifecycle.
        /// </summary>
        private ReferenceFrameUID m_selectedReferenceFrame;

        /// <summary>
        /// Reference from the user on what the preferential system Frame of Reference is. This will be used
        /// when the user updates the CombALI selection, thereby being respected throughout pending FROC updates.
        /// </summary>
        private ReferenceFrameUID m_UserPreferentialFrameOfReference;

        /// <summary>
        /// New user preferential selection.
        /// </summary>
        public ReferenceFrameUID UserPreferentialFrameOfReference
        {
            get
            {
                return m_UserPreferentialFrameOfReference;
            }
            set
            {
                // When the product lacks frame-of-reference support, the value is dropped without
                // notice. The getter then keeps returning the previous preference, or null if none
                // was ever accepted.
                if (ProductSettings.SupportsFrameOfReference())
                {
                    m_UserPreferentialFrameOfReference = value;
                }
            }
        }

        /// <summary>
        /// Handler to listener of this event.
        /// </summary>
        protected readonly SuperDelegate m_SelectedReferenceFrameChangedEvent = new SuperDelegate("m_SelectedReferenceFrameChangedEvent");

        /// <summary>
        /// Constructor for the model.
        /// </summary>
        /// <param name="iRfm"></param>
        public FrameOfReferenceComboModel(IReferenceFrameManager iRfm)
        {
            this.m_iRfm = iRfm;
        }

        /// <summary>
        /// Sets the selected frame of reference throughout the application.
        /// </summary>
        /// <param name="selectedFrameOfReferenceUid"></param>
        /// <param name="bUserAction"></param>
        public void SetSelectedFrameOfReference(long selectedFrameOfReferenceUid, bool bUserAction)
        {
            try
            {
                // Resolving the id through the manager yields the manager's own UID object for
                // that frame. If the lookup throws, the catch below logs it and neither the
                // preference nor the selection changes, because both are assigned after this line.
                ReferenceFrameUID selectedFrameOfReference = this.m_iRfm.GetReferenceFrame(new ReferenceFrameUID(selectedFrameOfReferenceUid)).GetUID();

                // Only user-driven selections become the preference, so programmatic updates
                // change the current selection but leave the user's choice in place.
                if (bUserAction == true)
                {
                    this.UserPreferentialFrameOfReference = selectedFrameOfReference;
                }

                this.SetSelectedReferenceFrame(selectedFrameOfReference);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so the caller gets no sign that the
                // selection was not applied.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Non specific RF overload
        /// </summary>
        /// <param name="selectedFrameOfReference"></param>
        /// <param name="bUserAction"></param>
        public void SetSelectedFrameOfReference(ReferenceFrameUID selectedFrameOfReference, bool bUserAction)
        {
            try
            {
                // This overload skips the manager lookup, so any UID is accepted as given, and a
                // null UID clears the selection.
                if (bUserAction == true)
                {
                    this.UserPreferentialFrameOfReference = selectedFrameOfReference;
                }

                this.SetSelectedReferenceFrame(selectedFrameOfReference);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Subscriber for changes in the selected reference frame.
        /// </summary>
        /// <param name="del"></param>
        /// <param name="nMaxNotifyRateMs"></param>
        public void SubscribeTo_SelectedReferenceFrameChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            // nMaxNotifyRateMs is handed to the SuperDelegate, which governs how often this
            // subscriber is called; the model itself adds no filtering.
            m_SelectedReferenceFrameChangedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        /// <summary>
        /// Unsubscrube handler.
        /// </summary>
        /// <param name="del"></param>
        public void UnSubscribeTo_SelectedReferenceFrameChanged(BaseSuperDelegate del)
        {
            m_SelectedReferenceFrameChangedEvent.UnSubscribeTo(del);
        }

        /// <summary>
        /// Returns the selected reference frame.
        /// </summary>
        /// <returns></returns>
        public ReferenceFrameUID GetSelectedReferenceFrame()
        {
            // Null before any selection has been applied and after a null selection.
            return this.m_selectedReferenceFrame;
        }

        /// <summary>
        /// Sets the selected reference frame.
        /// </summary>
        /// <param name="newlySelectedRefFrame"></param>
        private void SetSelectedReferenceFrame(ReferenceFrameUID newlySelectedRefFrame)
        {
            // Starts as the current selection so that, when the new UID has the same Value, the
            // event still fires but carries the frame already held.
            ReferenceFrameUID selectedReferenceFrame = this.m_selectedReferenceFrame;
            if (newlySelectedRefFrame == null)
            {
                this.m_selectedReferenceFrame = null;
                selectedReferenceFrame = this.m_selectedReferenceFrame;
            }
            else if (this.m_selectedReferenceFrame != null)
            {
                // Equality is by Value, not by reference, so a different UID object with the same
                // Value leaves the existing instance stored.
                if (newlySelectedRefFrame.Value != m_selectedReferenceFrame.Value) // if it's different, then set the new, else don't change.
                {
                    this.m_selectedReferenceFrame = newlySelectedRefFrame;
                    selectedReferenceFrame = this.m_selectedReferenceFrame;
                }
            }
            else
            {
                this.m_selectedReferenceFrame = newlySelectedRefFrame;
                selectedReferenceFrame = this.m_selectedReferenceFrame;
            }

            // Fires on every call, changed or not. For example, selecting Value 5 twice fires
            // twice, both times with the stored Value-5 UID, so handlers must tolerate repeats.
            this.m_SelectedReferenceFrameChangedEvent.Fire(this, new SelectedReferenceFrameChangedEventArgs(selectedReferenceFrame));
        }
    }

    /// <summary>
    /// Event args for the SelectedReferenceFrameChanged C# event.
    /// </summary>
    public class SelectedReferenceFrameChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The newly selected reference frame.
        /// </summary>
        public ReferenceFrameUID NewlySelectedReferenceFrame { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="newlySelectedReferenceFrame">The newly selected reference frame.</param>
        public SelectedReferenceFrameChangedEventArgs(ReferenceFrameUID newlySelectedReferenceFrame)
        {
            NewlySelectedReferenceFrame = newlySelectedReferenceFrame;
        }
    }
}
