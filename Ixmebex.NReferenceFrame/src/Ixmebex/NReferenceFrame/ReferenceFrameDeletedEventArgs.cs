/*
 * Reports deleted reference frames by the UIDs in a list given to the constructor.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Description of ReferenceFrameDeletedEventArgs.
    /// </summary>
    [Serializable()]
	public class ReferenceFrameDeletedEventArgs : EventArgs
    {
        #region Private Members

        private readonly List<ReferenceFrameUID> m_UIDs;

        #endregion

        #region Constructors

        /// <summary>
        ///  Creates a new instance of <see cref="ReferenceFrameDeletedEventArgs"/>.
        /// </summary>
        /// <param name="UIDs">List of <see cref="ReferenceFrameUID"/> of the deleted <see cref="ReferenceFrame"/>.</param>
        public ReferenceFrameDeletedEventArgs(List<ReferenceFrameUID> UIDs)
        {
            // The list is stored without copying; a null list is stored too, and enumerating UIDs
            // would then throw NullReferenceException.
            m_UIDs = UIDs;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="ReferenceFrameUID">UIDs</see> of the deleted <see cref="ReferenceFrame">ReferenceFrames.</see>
        /// </summary>
        public IEnumerable<ReferenceFrameUID> UIDs
        {
            // Returned as IEnumerable, so this property offers handlers no Add or Remove, though a
            // cast back to List would reach the shared list.
            get { return m_UIDs; }
        }

        #endregion

    }
}
