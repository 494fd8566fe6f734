/*
 * Bundles a subscriber's SuperDelegate with a buffer of data items and a lock object, all created
 * with the instance and exposed read-only.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers.Components;
using Ixmebex.Observations;
using System.Collections.Generic;

namespace Ixmebex.Filters
{
    public class PositionSubscription
    {
        public SuperDelegate Subscription
        {
            get { return m_subscription; }
        }

        public List<IDataItem> PositionBuffer
        {
            get { return m_positionBuffer; }
        }

        public Helpers.LevelledReaderWriterLockSlim PositionBufferLock
        {
            get { return m_positionBufferLock; }
        }

        private SuperDelegate m_subscription = new SuperDelegate("m_spdFilterPositionOrDepth");
        private List<IDataItem> m_positionBuffer = new List<IDataItem>();
        /// <summary>
        /// Nothing in this class takes this lock; it is exposed to code that reads or writes
        /// PositionBuffer.
        /// </summary>
        private Helpers.LevelledReaderWriterLockSlim m_positionBufferLock = new Helpers.LevelledReaderWriterLockSlim(0d, Helpers.Components.Strings.LevelNamePositionSubscriptions);
    }
}
