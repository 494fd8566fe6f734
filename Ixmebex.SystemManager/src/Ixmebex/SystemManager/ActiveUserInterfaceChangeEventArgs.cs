/*
 * Reports the outcome of a takeover request to subscribers: a ChangeStatus of Rejected, Accepted
 * or TimedOut, with the PerProcessUID and UIDetails of the console that is active afterwards. It
 * is marked Serializable, and so is the UIDetails it holds, which serializing it requires.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// This event arg is used to notify registered subscribers that the active UI has changed 
    /// or has been rejected.  The UID of the current active UI is returned.
    /// The UI in response to this event can then decide what to do (ie update UI and so on)
    /// </summary>
    [Serializable]
    public class ActiveUserInterfaceChangeEventArgs : EventArgs
    {
        #region Private Fields
        ChangeStatus m_ChangeStatus;
        PerProcessUID m_ActiveUserInterfaceUID;
        UIDetails m_UIDetails;
        #endregion

        public ActiveUserInterfaceChangeEventArgs(ChangeStatus change, PerProcessUID uid, UIDetails details)
        {
            m_ActiveUserInterfaceUID = uid;
            m_UIDetails = details;
            m_ChangeStatus = change;
        }

        #region Public Properties

        /// <summary>
        /// The UID and details describe the console that is active after this outcome, so on
        /// Rejected or TimedOut they name the console that kept control.
        /// </summary>
        public ChangeStatus ChangeStatus { get { return m_ChangeStatus; } }

        public PerProcessUID ActiveUserInterfaceUID { get { return m_ActiveUserInterfaceUID; } }

        public UIDetails UIDetails { get { return m_UIDetails; } }

        #endregion
    }
}
