/*
 * Carries a BaseUIDTree to event handlers when a job's UID tree changes; the tree is fixed at
 * construction and can only be read afterwards.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Event arguments to report a UID tree change.
    /// </summary>
    [Serializable()]
    public class JobUIDTreeChangedEventArgs : EventArgs
    {
        #region Private Members

        private BaseUIDTree m_BaseUIDTree;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor requiring all new data.
        /// <param name="tree">The new <see cref="BaseUIDTree"/></param>
        /// </summary>
        public JobUIDTreeChangedEventArgs(BaseUIDTree tree)
        {
            // Stored without any null check, so handlers must be ready for a null tree if the
            // raiser passes one.
            m_BaseUIDTree = tree;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets <see cref="BaseUIDTree"/> which has just been created.
        /// </summary>
        public BaseUIDTree BaseUIDTree
        {
            get { return m_BaseUIDTree; }
        }
        #endregion
    }
}
