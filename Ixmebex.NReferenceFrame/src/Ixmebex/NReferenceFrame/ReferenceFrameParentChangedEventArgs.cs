/*
 * Reports that a reference frame moved from one parent to another by carrying the child's UID and
 * the old and new parents' UIDs, all readonly. WasMobile is not stored but is worked out on each
 * read from the child UID's type and the old parent UID.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Event arguments to report that a ReferenceFrame has changed parents
    /// </summary>
    [Serializable()]
    public class ReferenceFrameParentChangedEventArgs : EventArgs
    {
        #region Private Members

        private readonly ReferenceFrameUID m_ChildUID;
        private readonly ReferenceFrameUID m_OldParentUID;
        /// <summary>
        /// The constructor makes no checks, so any of the three UIDs may be null as passed.
        /// </summary>
        private readonly ReferenceFrameUID m_NewParentUID;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of <see cref="ReferenceFrameParentChangedEventArgs"/>.
        /// </summary>
        /// <param name="childUID"><see cref="ReferenceFrameUID"/> of <see cref="ReferenceFrame"/> whose parent has changed.</param>
        /// <param name="oldParentUID"><see cref="ReferenceFrameUID"/> of previous <see cref="ReferenceFrame"/> parent.</param>
        /// <param name="newParentUID"><see cref="ReferenceFrameUID"/> of new <see cref="ReferenceFrame"/> parent.</param>
        public ReferenceFrameParentChangedEventArgs(ReferenceFrameUID childUID, ReferenceFrameUID oldParentUID, ReferenceFrameUID newParentUID)
        {
            m_ChildUID = childUID;
            m_OldParentUID = oldParentUID;
            // All three parameters share a type, so swapping the old and new parent arguments
            // would still compile; keep the order child, old parent, new parent.
            m_NewParentUID = newParentUID;
        }

        #endregion

        #region Public Properties

        ///<summary>
        ///Gets the child <see cref="ReferenceFrame"/> unique id.
        ///</summary>
        public ReferenceFrameUID ChildUID
        {
            get { return m_ChildUID; }
        }

        ///<summary>
        ///Gets the previous parent <see cref="ReferenceFrame"/> unique id.
        ///</summary>
        public ReferenceFrameUID OldParentUID
        {
            get { return m_OldParentUID; }
        }

        ///<summary>
        ///Gets the new parent <see cref="ReferenceFrame"/> unique id.
        ///</summary>
        public ReferenceFrameUID NewParentUID
        {
            get { return m_NewParentUID; }
        }

        /// <summary>
        /// Gets whether the reference frame was associated with a mobile group
        /// </summary>
        public bool WasMobile
        {
            get
            {               
                // Starts at true and is cleared by the checks below; a child that meets none of
                // them is reported as mobile.
                var wasMobile = true;                
                // The test is on the runtime type of the child UID, so any subclass of
                // WorldReferenceFrameUID or BeaconGroupReferenceFrameUID also counts as not
                // mobile.
                if((m_ChildUID is WorldReferenceFrameUID) || (m_ChildUID is BeaconGroupReferenceFrameUID))
                {
                    // If the child device is either a world ref or a beacon group - it is not a "mobile"
                    // no matter what may have preceded it.
                    wasMobile = false;
                }
                
                else if (m_OldParentUID != null && ((m_OldParentUID is WorldReferenceFrameUID) || (m_OldParentUID is BeaconGroupReferenceFrameUID)))
                {                        
                    wasMobile = false;
                }                
                
                // Worked out afresh on every read, but since it uses only UIDs given to the
                // constructor, it never changes for one instance.
                return wasMobile;
            }
        }
        #endregion
    }
}
