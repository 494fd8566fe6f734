/*
 * Delivers position updates to a delegate handler. The constructor subscribes an internal
 * SuperDelegate to the given handler with the notify rate, and Send fires that internal delegate
 * with the event. Equality adds handler identity to the base check of frame and flags.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using System;

namespace Ixmebex.Filters
{
    public class PositionUpdateDelegateInfo : PositionUpdateBaseInfo
    {
        /// <summary>
        /// Adding callback handler
        /// </summary>
        /// <param name="del">A handler reference to handle event being raised</param>
        /// <param name="wrtReferenceFrame"></param>
        /// <param name="nMaxNotifyRateMs"></param>
        public PositionUpdateDelegateInfo(BaseSuperDelegate del, ReferenceFrameUID wrtReferenceFrame, long nMaxNotifyRateMs, bool bBowsUp, bool bWithHeading, string sHandlerName) : base(wrtReferenceFrame, nMaxNotifyRateMs, bBowsUp, bWithHeading,sHandlerName)
        {
            m_delRef = del;
            // The notify rate is handed to SubscribeTo here, because Send itself does no timing.
            m_dummySuperDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public BaseSuperDelegate Del
        {
            get { return m_delRef; }
        }

        public override void Send(ReferenceFramePositionChangedEventArgs rfpcea)
        {
            m_dummySuperDelegate.Fire(this, rfpcea);
        }

        public override bool Equals(object o)
        {
            PositionUpdateDelegateInfo op = o as PositionUpdateDelegateInfo;
            if (null == op)
            {
                return false;
            }

            // Infos with different handlers are never equal, even when frame and flags match;
            // handler name and notify rate are not compared.
            if (Del != op.Del)
            {
                return false;
            }
            return base.Equals(o);
        }
        public override int GetHashCode()
        {
            int nHash = 1;
            if (null != m_delRef)
            {
                nHash = m_delRef.GetHashCode();
            }
            // XORs the handler hash, or 1 when there is no handler, with the base hash, so equal
            // infos hash alike.
            return (nHash ^ base.GetHashCode());
        }

        private BaseSuperDelegate m_delRef;
        private SuperDelegate m_dummySuperDelegate = new SuperDelegate("m_dummyDelegate");
    }
}
