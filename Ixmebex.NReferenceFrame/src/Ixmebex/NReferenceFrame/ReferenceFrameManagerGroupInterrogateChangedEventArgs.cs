/*
 * Reports a change to a group interrogate setting of the reference frame manager. It carries the
 * field that changed and the number of the group it applies to, both set in the constructor and
 * only readable afterwards.
 */
using System;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Event arguments to report a change in the reference frame manager.
    /// </summary>
    [Serializable()]
    public class ReferenceFrameManagerGroupInterrogateChangedEventArgs : EventArgs
    {
        #region Private Members

        /// <summary>
        /// Not readonly, but only the constructor assigns it.
        /// </summary>
        private ReferenceFrameManagerGroupInterrogatePropertyField m_ModifiedField;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of <see cref="ReferenceFrameManagerGroupInterrogateChangedEventArgs"/>.
        /// </summary>
        /// <param name="modifiedField">Type of <see cref="ReferenceFrameManagerGroupInterrogatePropertyField"/>. A enum specifying the modified field on the <see cref="ReferenceFrameManager"/></param>
        /// <param name="groupNumber">The relevant group which was modified</param>
        public ReferenceFrameManagerGroupInterrogateChangedEventArgs(ReferenceFrameManagerGroupInterrogatePropertyField modifiedField, int groupNumber)
        {
            m_ModifiedField = modifiedField;
            // The group number is stored as given with no range check, so zero or negative numbers
            // pass through to handlers unchanged.
            ModifiedGroupInterrogateGroupNumer = groupNumber;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the modified field.
        /// </summary>
        public ReferenceFrameManagerGroupInterrogatePropertyField ModifiedField
        {
            get { return m_ModifiedField; }
        }

        /// <summary>
        /// The relevant group which was modified
        /// </summary>
        public int ModifiedGroupInterrogateGroupNumer { get; }
        #endregion
    }
}
