/*
 * Records which reference frame an update touched and whether its position, its heading or both
 * changed, with value equality over those three fields.
 */
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    public class FireItem
    {
        private readonly ReferenceFrameUID m_referenceFrameUID;

        private readonly bool m_positionUpdated;

        private readonly bool m_headingUpdated;

        public FireItem(ReferenceFrameUID rfuid, bool bPositionUpdated, bool bHeadingUpdated)
        {
            m_referenceFrameUID = rfuid;
            m_positionUpdated = bPositionUpdated;
            m_headingUpdated = bHeadingUpdated;
        }

        /// <summary>
        /// Read-only after construction, so an item's hash stays stable while it sits in a set or
        /// dictionary.
        /// </summary>
        public ReferenceFrameUID referenceFrameUID { get { return m_referenceFrameUID; } }

        public bool PositionUpdated { get { return m_positionUpdated; } }

        public bool HeadingUpdated { get { return m_headingUpdated; } }

        public override bool Equals(object obj)
        {
            // Null or any non-FireItem object is never equal; otherwise the frame UIDs are
            // compared with == and both flags must match.
            if (obj is FireItem that)
            {
                if (this.m_referenceFrameUID == that.referenceFrameUID)
                {
                    if (this.m_positionUpdated == that.PositionUpdated)
                    {
                        if (this.m_headingUpdated == that.HeadingUpdated)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        public override int GetHashCode()
        {
            var hash = 1;
            // A null frame UID leaves the base at 1 instead of calling GetHashCode on null.
            if (this.m_referenceFrameUID != null)
            {
                hash = m_referenceFrameUID.GetHashCode();
            }
            return hash ^ m_positionUpdated.GetHashCode() ^ (m_headingUpdated.GetHashCode() << 1);
        }
    }
}
