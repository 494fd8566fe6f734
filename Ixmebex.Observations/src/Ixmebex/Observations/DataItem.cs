/*
 * Base observation record holding an observation UID, source, parent-frame, association and filter
 * UIDs, an instrument timestamp, a fix number and two display names, all behind virtual properties
 * that derived observation types reuse. Clone copies every value into a new plain DataItem through
 * the protected Clone step. The ToString overloads render the record as a readable line, a CSV
 * header or row, or a comma-separated log line; the readable and CSV forms show the caller's
 * CommonTime rather than TimeStamp. LinearInterpolate here yields null, and the interpolation
 * buffer calls it on stored items, so interpolated lookups depend on derived overrides.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;
using System.ComponentModel;

namespace Ixmebex.Observations
{
    [Serializable]
    public class DataItem : IDataItem
    {
        #region Attributes

        /// <summary>
        /// Every UID field may be null; each formatter below writes a placeholder for a null one
        /// instead of calling into it.
        /// </summary>
        private DataObjectUID m_ObsUIDVal;
        private BaseUID m_SrcUIDVal;
        private ReferenceFrameUID m_ParentUIDVal;
        private AssociationUID m_AssocUIDVal;
        private BaseUID m_FilterUIDVal;
        /// <summary>
        /// MinValue marks an unset timestamp; the interpolation buffer treats an observation
        /// stamped MinValue as having an invalid originator.
        /// </summary>
        private InstrumentTime m_TimeStampVal = InstrumentTime.MinValue;
        private UInt32 m_FixNumber;
        /// <summary>
        /// Names start empty and no constructor sets them, so only the setters or Clone give them
        /// values.
        /// </summary>
        private string  m_SrcName = "";
        private string  m_ParentName = "";
        #endregion Attributes

        #region Public Methods

        public DataItem()
        {
            m_ObsUIDVal = null;
            m_SrcUIDVal = null;
            m_ParentUIDVal = null;
            m_AssocUIDVal = null;
            m_TimeStampVal = InstrumentTime.MinValue;
            m_FilterUIDVal = null;
            m_FixNumber = 0;
        }

        public DataItem(DataObjectUID obsUID)
        {
            m_ObsUIDVal = obsUID;
            m_SrcUIDVal = null;
            m_ParentUIDVal = null;
            m_AssocUIDVal = null;
            m_TimeStampVal = InstrumentTime.MinValue;
            m_FilterUIDVal = null;
            m_FixNumber = 0;
        }

        public DataItem(DataObjectUID ObsUID,BaseUID SrcUID, ReferenceFrameUID ParentUID, 
                        AssociationUID AssocUID, InstrumentTime timestamp)
        {
            m_ObsUIDVal = ObsUID;
            m_SrcUIDVal = SrcUID;
            m_ParentUIDVal = ParentUID;
            m_AssocUIDVal = AssocUID;
            m_TimeStampVal = timestamp;
            m_FilterUIDVal = null;
            m_FixNumber = 0;
        }

        /// <summary>
        /// Reads through the virtual properties, so an overridden getter in the source's type
        /// decides what is copied; UID objects are shared between both items, not duplicated.
        /// </summary>
        public DataItem(DataItem aDataItem)
        {
            m_ObsUIDVal = aDataItem.ObsUID;
            m_SrcUIDVal = aDataItem.SourceUID;
            m_ParentUIDVal = aDataItem.ParentUID;
            m_AssocUIDVal = aDataItem.AssocUID;
            m_TimeStampVal = aDataItem.TimeStamp;
            m_FilterUIDVal = aDataItem.FilterUID;
            m_FixNumber = aDataItem.FixNumber;

        }
        #endregion Public methods

        #region IObservation  Members

        public virtual DataObjectUID ObsUID
        {
            get { return m_ObsUIDVal; }
            set { m_ObsUIDVal = value; }
        }

        public virtual BaseUID SourceUID
        {
            get { return m_SrcUIDVal; }
            set { m_SrcUIDVal = value; }
        }

        public virtual ReferenceFrameUID ParentUID
        {
            get { return m_ParentUIDVal; }
            set { m_ParentUIDVal = value; }
        }

        public virtual AssociationUID AssocUID
        {
            get { return m_AssocUIDVal; }
            set { m_AssocUIDVal = value; }
        }
        public virtual InstrumentTime TimeStamp
        {
            get { return m_TimeStampVal; }
            set { m_TimeStampVal = value; }
        }

        public virtual BaseUID FilterUID
        {
            get { return m_FilterUIDVal; }
            set { m_FilterUIDVal = value; }
        }

        public virtual string SourceName
        {
            get { return m_SrcName; }
            set { m_SrcName = value; }
        }
        public virtual string ParentName 
        { 
            get 
            { 
                return m_ParentName; 
            }
            set { m_ParentName = value; } 
        }

        public virtual UInt32 FixNumber
        {
            get { return m_FixNumber; }
            set { m_FixNumber = value; }
        }

        /// <summary>
        /// Unless a derived type overrides this method, the copy is a plain DataItem, because the
        /// new object is built here before the protected step fills in the nine values.
        /// </summary>
        public virtual IDataItem Clone()
        {
            IDataItem newObs = new DataItem(ObsUID);
            Clone(newObs);
            return newObs;
        }

        /// <summary>
        /// Copies by assignment through the IDataItem setters, so UID references end up shared
        /// between original and copy.
        /// </summary>
        protected virtual void Clone(IDataItem c)
        {
            c.ObsUID = ObsUID;
            c.SourceUID = SourceUID;
            c.SourceName = SourceName;
            c.ParentUID = ParentUID;
            c.ParentName = ParentName;
            c.AssocUID = AssocUID;
            c.TimeStamp = TimeStamp;
            c.FilterUID = FilterUID;
            c.FixNumber = FixNumber;
        }

        /// <summary>
        /// Hides object.ToString with a compile-time error for direct calls on DataItem-typed
        /// expressions; calls made through an object reference still run object.ToString.
        /// </summary>
        [Obsolete("...", true), EditorBrowsable(EditorBrowsableState.Never)]
        public new string ToString()
        {
            return ToString(CommonTime.MinValue);
        }

        /// <summary>
        /// Uses the supplied commonTime as the timestamp text and leaves out ObsUID and both names;
        /// a null UID prints as "null".
        /// </summary>
        public virtual string ToString(CommonTime commonTime)
        {
            string srcID;
            if (SourceUID != null)
            {
                srcID = SourceUID.ValueAsBase64String();
            }
            else
            {
                srcID = "null";
            }
            string parentID;
            if (ParentUID != null)
            {
                parentID = ParentUID.ValueAsBase64String();
            }
            else
            {
                parentID = "null";
            }
            string assocID;  
            if (AssocUID != null)
            {
                assocID = AssocUID.ValueAsBase64String();
            }
            else
            {
                assocID = "null";
            }
            string filterID;
            if (FilterUID != null)
            {
                filterID = FilterUID.ValueAsBase64String();
            }
            else
            {
                filterID = "null";
            }
 
            // The timestamp follows yyyy-MM-dd HH:mm:ss.fff, so anything finer than a millisecond
            // is dropped.
            return $"DataItem(SrcUID={srcID}, ParentUID={parentID}, AssocUID={assocID}, TimeStamp={commonTime.ToString("yyyy-MM-dd HH:mm:ss.fff")}, FilterUID={filterID}, FixNum={FixNumber})";
        }

        /// <summary>
        /// The type string is matched exactly and case-sensitively: "csvheader", "csv" and "log"
        /// each have a layout, anything else falls back to ToString(commonTime).
        /// </summary>
        public virtual string ToString(string type, CommonTime commonTime)
        {
            string s = "";
            if (type == "csvheader")
            {
                // Column order here must match the row built for "csv"; derived types wrap both
                // with their own leading and trailing columns.
                s = $"ObsUID,SourceUID,SourceName,ParentUID,ParentName,AssocUID,TimeStamp,FilterUID,FixNumber";
            }
            else if (type == "csv")
            {
                // A failure while formatting is logged and the method returns an empty string.
                try
                {
                    string obsUID;
                    if (ObsUID != null)
                    {
                        obsUID = ObsUID.ValueAsBase64String();
                    }
                    else
                    {
                        obsUID = "null";
                    }
                    string srcUID;
                    if (SourceUID != null)
                    {
                        srcUID = SourceUID.ValueAsBase64String();
                    }
                    else
                    {
                        srcUID = "null";
                    }
                    string parentUID;
                    if (ParentUID != null)
                    {
                        parentUID = ParentUID.ValueAsBase64String();
                    }
                    else
                    {
                        parentUID = "null";
                    }
                    string assocUID;
                    if (AssocUID != null)
                    {
                        assocUID = AssocUID.ValueAsBase64String();
                    }
                    else
                    {
                        assocUID = "null";
                    }
                    string filterUID;
                    if (FilterUID != null)
                    {
                        filterUID = FilterUID.ValueAsBase64String();
                    }
                    else
                    {
                        filterUID = "null";
                    }

                    // Names are inserted as they stand, without quoting.
                    s = $"{obsUID},{srcUID},{SourceName},{parentUID},{ParentName},{assocUID},{commonTime.ToString("yyyy-MM-dd HH:mm:ss.fff")},{filterUID},{FixNumber}";
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }

            }
            else if (type == "log")
            {
                // The log layout writes "0" for missing values, adds static hash codes for source
                // and parent, and has no matching header.
                try
                {
                    string obsUID;
                    if (ObsUID != null)
                    {
                        obsUID = ObsUID.ValueAsBase64String();
                    }
                    else
                    {
                        obsUID = "0";
                    }
                    string srcUID;
                    if (SourceUID != null)
                    {
                        srcUID = SourceUID.ValueAsBase64String();
                    }
                    else
                    {
                        srcUID = "0";
                    }
                    string srcHashCode;
                    if (SourceUID != null)
                    {
                        srcHashCode = SourceUID.GetStaticHashCode().ToString();
                    }
                    else
                    {
                        srcHashCode = "0";
                    }
                    string parentUID;
                    if (ParentUID != null)
                    {
                        parentUID = ParentUID.ValueAsBase64String();
                    }
                    else
                    {
                        parentUID = "0";
                    }
                    string parentHashCode;
                    if (ParentUID != null)
                    {
                        parentHashCode = ParentUID.GetStaticHashCode().ToString();
                    }
                    else
                    {
                        parentHashCode = "0";
                    }
                    string assocUID;
                    if (AssocUID != null)
                    {
                        assocUID = AssocUID.ValueAsBase64String();
                    }
                    else
                    {
                        assocUID = "0";
                    }
                    // Eight fields: observation, source, source hash, parent, parent hash,
                    // association, TimeStamp's own text, then commonTime in round-trip "o" format.
                    s = $"{obsUID},{srcUID},{srcHashCode},{parentUID},{parentHashCode},{assocUID},{TimeStamp.ToString()},{commonTime.ToString("o")}";
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }

            }
            else
            {
                // A virtual call, so a derived override of ToString(commonTime) supplies the
                // fallback text.
                s = ToString(commonTime);
            }
            return s;
        }

        /// <summary>
        /// Yields null for any input; InterpolationBuffer counts a null as a failed lookup, so
        /// items buffered there need a type that overrides this.
        /// </summary>
        public virtual IDataItem LinearInterpolate(InstrumentTime NewObservationTime, IDataItem prev, IDataItem next)
        {
            return null;
        }

        #endregion IObservation members
    }
}
