/*
 * Reports that a reference frame has become available. It carries the frame's UID and a flag
 * saying whether the world reference frame is available, both fixed at construction.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Event arguments to report that a new reference frame is available. It is possible to disable a world reference frame.
    /// </summary>
    [Serializable()]
    public class ReferenceFrameAvailabilityEventArgs : EventArgs
    {
        #region Private Members

        private readonly ReferenceFrameUID m_UID;
        /// <summary>
        /// Not readonly, unlike the UID, but only the constructor writes it, so it keeps the value
        /// passed in.
        /// </summary>
        private bool m_bWorldRefAvailable;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor requiring new data.
        /// </summary>
        /// <param name="uid">The UID of a new <see cref="ReferenceFrameUID"/></param>
        /// <param name="bWorldRefAvailable">Whether the world ref is available</param>
        public ReferenceFrameAvailabilityEventArgs(ReferenceFrameUID uid, bool bWorldRefAvailable)
        {
            m_UID = uid;
            m_bWorldRefAvailable = bWorldRefAvailable;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the UID of the new <see cref="ReferenceFrameUID"/>.
        /// </summary>
        public ReferenceFrameUID UID
        {
            get { return m_UID; }
        }

        /// <summary>
        /// Gets whether the <see cref="WorldReferenceFrameUID"/> is available.
        /// </summary>
        public bool WorldRefFrameAvailable
        {
            // Passed separately from the UID, so a true value does not mean that UID is itself a
            // world reference frame.
            get { return m_bWorldRefAvailable; }
        }

        #endregion
    }
}
