/*
 * Pairs an observation with the CommonTime to log it against. The item is fixed at construction,
 * while the time stays settable and defaults to CommonTime.MinValue under the one-argument
 * constructor.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    [Serializable]
    public class LoggerDataItem : ILoggerDataItem
    {
        private IDataItem m_DataItem;
        private CommonTime m_CommonTime = CommonTime.MinValue;
        public LoggerDataItem(IDataItem dataItem)
        {
            m_DataItem = dataItem;
        }

        public LoggerDataItem(IDataItem dataItem, CommonTime commonTime)
        {
            m_DataItem = dataItem;
            m_CommonTime = commonTime;
        }
        #region ILoggerDataItem
        public IDataItem DataItem
        {
            get
            {
                return m_DataItem;
            }
        }

        public CommonTime CommonTime
        {
            get
            {
                return m_CommonTime;
            }
            set
            {
                m_CommonTime = value;
            }
        }
        #endregion
    }
}
