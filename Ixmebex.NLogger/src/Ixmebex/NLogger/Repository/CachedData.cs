/*
 * Pairs a data item type and the read limits it was fetched with against the logger items already
 * read for it, plus a flag saying whether the cached list may change.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Observations;

namespace Ixmebex.NLogger.Repository
{
    [Serializable()]
    public class CachedData
    {
        private IDataItem m_CachedDataType;
        private ReadDataLimits m_CachedReadDataLimits;
        private List<ILoggerDataItem> m_CachedDataItems;
        private bool m_AllowUpdates;

        /// <summary>
        /// Keeps the caller's list by reference without copying or checking for null, so the cache
        /// and the caller share one list.
        /// </summary>
        public CachedData(IDataItem datatype, ReadDataLimits rdl, List<ILoggerDataItem> cacheddataitems, bool bAllowUpdates)
        {
            this.CachedDataType = datatype;
            this.CachedReadDataLimits = rdl;
            this.CachedDataItems = cacheddataitems;
            this.AllowUpdates = bAllowUpdates;
        }

        public IDataItem CachedDataType
        {
            get
            {
                return this.m_CachedDataType;
            }
            set
            {
                this.m_CachedDataType = value;
            }
        }

        public ReadDataLimits CachedReadDataLimits
        {
            get
            {
                return this.m_CachedReadDataLimits;
            }
            set
            {
                this.m_CachedReadDataLimits = value;
            }
        }

        public List<ILoggerDataItem> CachedDataItems
        {
            get
            {
                return this.m_CachedDataItems;
            }
            set
            {
                this.m_CachedDataItems = value;
            }
        }

        /// <summary>
        /// A plain flag that nothing in this class consults, so any rule about updates is kept by
        /// the code that reads it.
        /// </summary>
        public bool AllowUpdates
        {
            get
            {
                return this.m_AllowUpdates;
            }
            set
            {
                this.m_AllowUpdates = value;
            }
        }
    }
}
