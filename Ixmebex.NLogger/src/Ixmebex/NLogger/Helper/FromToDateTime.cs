/*
 * Holds one time range between two CommonTime values, together with an on/off flag and a free-text
 * label. The query builder turns each such range into one leg of a UNION ALL query.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.NLogger.Helper
{
    [Serializable]
    public class FromToDateTime : IFromToDateTime
    {
        /// <summary>
        /// Defaults to true, so the constructor without a flag makes an enabled range.
        /// </summary>
        private bool m_bUse = true;
        private CommonTime m_From = CommonTime.MinValue;
        private CommonTime m_To = CommonTime.MinValue;
        public FromToDateTime(CommonTime from, CommonTime to, string info = "")
        {
            From = from;
            To = to;
            Info = info;
        }
        public FromToDateTime(bool bUse, CommonTime from, CommonTime to, string info = "")
        {
            m_bUse = bUse;
            From = from;
            To = to;
            Info = info;
        }

        public virtual bool Use { get { return m_bUse; } set { m_bUse = value; } }

        public virtual CommonTime To { get { return m_To; } set { m_To = value; } }

        public virtual CommonTime From { get { return m_From; } set { m_From = value; } }

        public virtual string Info { get; set; }
    }
}
