/*
 * Delivers position updates by adding each event to a caller-supplied BlockingCollection for a
 * consumer to take. Equality adds the queue instance to the base check of frame and flags, so two
 * infos match only when they feed the same queue.
 */
using System.Collections.Concurrent;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    public class PositionUpdateQueueInfo : PositionUpdateBaseInfo
    {
        /// <summary>
        /// Adding queue
        /// </summary>
        /// <param name="queue"></param>
        /// <param name="wrtReferenceFrame"></param>
        /// <param name="nMaxNotifyRateMs"></param>
        public PositionUpdateQueueInfo(BlockingCollection<ReferenceFramePositionChangedEventArgs> queue, ReferenceFrameUID wrtReferenceFrame, long nMaxNotifyRateMs, bool bBowsUp, bool bWithHeading, string sHandlerName) : base(wrtReferenceFrame, nMaxNotifyRateMs, bBowsUp, bWithHeading, sHandlerName)
        {
            m_rfpcQ = queue;
        }
        public override void Send(ReferenceFramePositionChangedEventArgs rfpcea)
        {
            // BlockingCollection.Add blocks while a bounded queue is full, and throws
            // InvalidOperationException once adding has been marked complete.
            m_rfpcQ.Add(rfpcea);
        }

        public BlockingCollection<ReferenceFramePositionChangedEventArgs> Queue
        {
            get { return m_rfpcQ; }
        }
        public override bool Equals(object o)
        {
            PositionUpdateQueueInfo op = o as PositionUpdateQueueInfo;
            if (null == op)
            {
                return false;
            }
            // BlockingCollection does not overload !=, so this is a reference comparison and only
            // the same queue instance matches.
            if (Queue != op.Queue)
            {
                return false;
            }
            return base.Equals(o);
        }
        public override int GetHashCode()
        {
            int nHash = 1;
            if (null != m_rfpcQ)
            {
                nHash = m_rfpcQ.GetHashCode();
            }
            // Uses the same scheme as the delegate info: the queue hash, or 1 for a null queue,
            // XORed with the base hash.
            return (nHash ^ base.GetHashCode());
        }

        private BlockingCollection<ReferenceFramePositionChangedEventArgs> m_rfpcQ;
    }
}
