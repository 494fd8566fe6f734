/*
 * Reports that one reference frame was added by carrying its UID, set once in the constructor; to
 * report several frames at once, ReferenceFrameBulkAddedEventArgs carries a list instead.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Event data to accompany the addition on a new reference frame.
    /// </summary>
    [Serializable()]
	public class ReferenceFrameAddedEventArgs : EventArgs
    {
        #region Private Members

        /// <summary>
        /// Readonly, so the UID a handler reads is always the one given to the constructor.
        /// </summary>
        private readonly ReferenceFrameUID m_UID;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor requiring new data.
        /// </summary>
        /// <param name="uid">The UID of the new <see cref="ReferenceFrameUID"/></param>
        public ReferenceFrameAddedEventArgs(ReferenceFrameUID uid)
        {
            m_UID = uid;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the UID of the new ReferenceFrame.
        /// </summary>
        public ReferenceFrameUID UID
        {
            get { return m_UID; }
        }

        #endregion

    }
}
