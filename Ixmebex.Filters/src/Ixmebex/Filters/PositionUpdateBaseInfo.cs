/*
 * Base for position subscribers: it holds the WrtReferenceFrame, the notify rate, the bows-up and
 * heading flags and a handler name. Subclasses supply Send and extend Equals and GetHashCode with
 * their own delivery target. The == operator routes to those overrides, so two subscribers compare
 * by frame, flags and target.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    public abstract class PositionUpdateBaseInfo
    {
        protected PositionUpdateBaseInfo(ReferenceFrameUID wrtReferenceFrame, long nMaxNotifyRateMs, bool bBowsUp, bool bWithHeading, string sHandlerName)
        {
            m_nMaxNotifyRateMs = nMaxNotifyRateMs;
            m_wrtReferenceFrame = wrtReferenceFrame;
            m_bBowsUp = bBowsUp;
            m_bWithHeading = bWithHeading;
            m_handlerName = sHandlerName;
        }
        /// <summary>
        /// Null-safe: two nulls are equal and a null never equals a non-null; otherwise A's own
        /// Equals decides, so a subclass override applies.
        /// </summary>
        public static bool operator ==(PositionUpdateBaseInfo A, PositionUpdateBaseInfo B)
        {
            return ((object)A != null) ? A.Equals(B) : ((object)B == null);
        }

        public static bool operator !=(PositionUpdateBaseInfo A, PositionUpdateBaseInfo B)
        {
            return !(A == B);
        }

        public override bool Equals(object o)
        {
            PositionUpdateBaseInfo op = o as PositionUpdateBaseInfo;
            if ((object)op == null)
            {
                return false;
            }

            // Compares only the frame and the two flags; MaxNotifyRateMs and HandlerName are
            // ignored, so infos that differ only in those count as equal at this level.
            return ((this.WrtReferenceFrame == op.WrtReferenceFrame) &&
                (this.BowsUp == op.BowsUp) &&
                (this.WithHeading == op.WithHeading));
        }
        public override int GetHashCode()
        {
            int nReferenceHash = 1;
            if (null != m_wrtReferenceFrame)
            {
                nReferenceHash = m_wrtReferenceFrame.GetHashCode();
            }

            // The frame hash, or 1 without a frame, is XORed with BowsUp in bit 0 and WithHeading
            // in bit 1; a frame hash of 8 with both flags set gives 8 ^ 1 ^ 2 = 11.
            return nReferenceHash ^ (m_bBowsUp == true ? 1 : 0) ^ ((m_bWithHeading == true ? 1 : 0)<<1);
        }

        public abstract void Send(ReferenceFramePositionChangedEventArgs rfpcea);
        public long MaxNotifyRateMs
        {
            get { return m_nMaxNotifyRateMs; }
        }
        public ReferenceFrameUID WrtReferenceFrame
        {
            get { return m_wrtReferenceFrame; }
        }

        public bool BowsUp
        {
            get { return m_bBowsUp; }
        }

        public bool WithHeading
        {
            get { return m_bWithHeading; }
        }

        public string HandlerName
        {
            get { return m_handlerName; }
        }
        /// <summary> Minimum delay before sending another event </summary>
        private long m_nMaxNotifyRateMs = 0;
        private ReferenceFrameUID m_wrtReferenceFrame;
        /// <summary> whether bows flag is set </summary>
        private bool m_bBowsUp = false;
        /// <summary> whether heading flag is set </summary>
        private bool m_bWithHeading = false;
        private string m_handlerName = string.Empty;
    }
}
