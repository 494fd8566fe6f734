/*
 * Reports a change to one property of one reference frame: the frame's UID plus a
 * ReferenceFramePropertyField value naming the field that changed. One event type thus covers
 * every property, and handlers tell the changes apart by ModifiedField.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// A generic class to communicate a change in a <see cref="ReferenceFrame"/> object
    /// </summary>
    [Serializable()]
	public class ReferenceFrameChangedEventArgs : EventArgs
    {
        #region Private Members

        /// <summary>
        /// Both fields are readonly, so one instance can be handed to several handlers without any
        /// of them altering what the others read.
        /// </summary>
        private readonly ReferenceFramePropertyField m_ModifiedField;
        private readonly ReferenceFrameUID m_UID;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct a new "change" object
        /// </summary>
        /// <param name="uid"><see cref="ReferenceFrameUID"/>of <see cref="ReferenceFrame"/> that has changed.</param>
        /// <param name="ModifiedField">Type of <see cref="ReferenceFramePropertyField"/>. A enum specifying the modified field on the <see cref="ReferenceFrame"/></param>
        public ReferenceFrameChangedEventArgs(ReferenceFrameUID uid, ReferenceFramePropertyField ModifiedField)
        {
            m_UID = uid;
            // Neither argument is checked; a null uid is stored and returned by UID as is.
            m_ModifiedField = ModifiedField;
        }

        #endregion

        #region Public Properties

        ///<summary>
        ///Gets the reference frame unique id.
        ///</summary>
        public ReferenceFrameUID UID
        {
            get { return m_UID; }
        }

        /// <summary>
        /// Gets the modified filed.
        /// </summary>
        public ReferenceFramePropertyField ModifiedField
        {
            get { return m_ModifiedField; }
        }

        #endregion
    }
}
