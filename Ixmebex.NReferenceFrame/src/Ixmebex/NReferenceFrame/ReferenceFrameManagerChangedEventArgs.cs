/*
 * Reports a change to one setting of the reference frame manager by naming it with a
 * ReferenceFrameManagerPropertyField value, readonly once constructed; unlike the per-frame change
 * event, it carries no UID.
 */
using System;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Event arguments to report a change in the reference frame manager.
    /// </summary>
    [Serializable()]
	public class ReferenceFrameManagerChangedEventArgs : EventArgs
    {
        #region Private Members

        private readonly ReferenceFrameManagerPropertyField m_ModifiedField;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of <see cref="ReferenceFrameManagerChangedEventArgs"/>.
        /// </summary>
        /// <param name="ModifiedField">Type of <see cref="ReferenceFrameManagerPropertyField"/>. A enum specifying the modified field on the <see cref="ReferenceFrameManager"/></param>
        public ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField ModifiedField)
        {
            // This value is the only payload, so handlers must read the new value of the changed
            // setting from the manager itself.
            m_ModifiedField = ModifiedField;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the modified field.
        /// </summary>
        public ReferenceFrameManagerPropertyField ModifiedField
        {
            get { return m_ModifiedField; }
        }

        #endregion
    }
}
