/*
 * Carries a passive console's PerProcessUID and its UIDetails to the active console when it asks
 * to take over. Both values are set once in the constructor and are only exposed through read-only
 * getters.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// This event arg is used to notify the currently active IUSBL Mgr that a passive UI wants to take over 
    /// as active user.
    /// It contains the UID of the passive UI.  The active UI can then decide to let the passive UI takeover
    /// or reject it (trigger window to allow user to reject it).
    /// </summary>
    [Serializable]
    public class RequestUserInterfaceChangeEventArgs : EventArgs
    {
        #region Private Fields
        PerProcessUID m_RequestingUIUID;
        UIDetails m_RequestingUIDetails;
        #endregion

        /// <summary>
        /// Neither argument is checked, so a null uid or details reaches subscribers unchanged.
        /// </summary>
        public RequestUserInterfaceChangeEventArgs(PerProcessUID uid, UIDetails details)
        {
            m_RequestingUIUID = uid;
            m_RequestingUIDetails = details;
        }

        #region Public Properties
        public PerProcessUID RequestingUIUID { get { return m_RequestingUIUID; } }

        public UIDetails RequestingUIDetails { get { return m_RequestingUIDetails; } }

        #endregion
    }
}
