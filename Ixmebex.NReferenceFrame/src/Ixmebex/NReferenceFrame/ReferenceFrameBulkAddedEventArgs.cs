/*
 * Reports that several reference frames were added by carrying a list of their UIDs, fixed at
 * construction and exposed through UIDsAdded.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Specialization of <see cref="EventArgs"/> to communicate the UID of newly added reference frames.
    /// </summary>
    [Serializable]
    public class ReferenceFrameBulkAddedEventArgs : EventArgs
    {
        #region Private Members

        /// <summary>
        /// Only the field is readonly. The list itself is shared with the caller and handed out as
        /// is, so adding to or clearing it, through UIDsAdded or through the original reference,
        /// changes what every handler sees.
        /// </summary>
        private readonly List<ReferenceFrameUID> m_UIDs;
        #endregion

        #region Constructors

        /// <summary>
        /// Create a new  <see cref="ReferenceFrameBulkAddedEventArgs"/>;
        /// </summary>
        /// <param name="uids">A list of all the <see cref="ReferenceFrameUID"/>'s which have been added.</param>
        public ReferenceFrameBulkAddedEventArgs(List<ReferenceFrameUID> uids)
        {
            m_UIDs = uids;
        }

        #endregion

        #region Public Accessors

        /// <summary>
        /// All the uids of reference frames which have just been created.
        /// </summary>
        public List<ReferenceFrameUID> UIDsAdded => m_UIDs;

        #endregion
    }
}
