/*
 * Collects the filters and options for one read request in a mutable object. Each constructor
 * fills a different subset of the filters and leaves the rest null, and the remaining settings are
 * assigned through properties afterwards. Every property is a plain field accessor with no checks.
 * The list properties hand out the stored list itself, so whoever built a list and whoever reads
 * it share the same instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.AlarmModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Helper;

namespace Ixmebex.NLogger.Repository
{
    [Serializable()]
    public class ReadDataParameters
    {
        /// <summary>
        /// Identifier passed first to every constructor; nothing here checks it for null.
        /// </summary>
        private DataObjectUID m_ThreadUID;
        private List<DataItemType> m_DataItemTypes;
        private List<PhysicalObjectUID> m_Sources;
        private List<ReferenceFrameUID> m_Parents;
        private List<AssociationUID> m_Associations;
        /// <summary>
        /// Exposed as AlarmUIDs. No constructor fills it, so it stays null until set through that
        /// property.
        /// </summary>
        private List<DataObjectUID> m_Alarms;
        /// <summary>
        /// Exposed as Severities; only the severity constructor sets it.
        /// </summary>
        private List<eSeverity> m_AlarmSeverities;
        private IReadDataLimits m_DataRetrievalLimits;
        private eDataRetrievalMethod m_RetrievalMethod;
        /// <summary>
        /// The default of 50 comes from the field initializer, which runs before every constructor
        /// body. The BufferSize setter accepts any int, including zero or negatives.
        /// </summary>
        private int m_BufferSize = 50;
        /// <summary>
        /// DataHandler, ItemUID, ThreadStopObj, ThreadHandle and GenericDataOptions are never given
        /// values by a constructor, so they stay null until the caller assigns them.
        /// </summary>
        private BaseSuperDelegate m_DataHandler;
        private ObservationUID m_ItemUID;
        private ThreadStop m_ThreadStopObj;
        private Thread m_ThreadHandleObj;
        private IGenericData m_GenericDataOptions;

        /// <summary>
        /// Wraps the single item type in a new one-element list. Sources, parents, associations and
        /// limits stay null, and BufferSize keeps 50.
        /// </summary>
        public ReadDataParameters(DataObjectUID threadUID, DataItemType dataitemtype, eDataRetrievalMethod retrievalMethod)
        {
            this.ThreadUID = threadUID;
            this.DataItemTypes = new List<DataItemType>();
            this.DataItemTypes.Add(dataitemtype);
            this.RetrievalMethod = retrievalMethod;
        }

        /// <summary>
        /// Stores the caller's lists by reference, so later changes to them show through this
        /// object. RetrievalMethod is not set and keeps the enum's default (zero) value, and
        /// DataRetrievalLimits stays null.
        /// </summary>
        public ReadDataParameters(DataObjectUID threadUID, List<DataItemType> dataitemtypes, List<PhysicalObjectUID> sources)
        {
            this.ThreadUID = threadUID;
            this.DataItemTypes = dataitemtypes;
            this.Sources = sources;
            this.DataHandler = null;
        }

        public ReadDataParameters(DataObjectUID threadUID, DataItemType dataitemtype, PhysicalObjectUID source, ReferenceFrameUID parent, AssociationUID association, IReadDataLimits DataLimits, eDataRetrievalMethod retrievalMethod)
        {
            this.ThreadUID = threadUID;
            this.DataItemTypes = new List<DataItemType>();
            this.DataItemTypes.Add(dataitemtype);
            // A null source, parent or association leaves that list null rather than creating an
            // empty one, so readers of Sources, Parents and Associations must allow for null. For
            // example, passing only a source gives Sources with one entry and leaves Parents and
            // Associations null.
            if (source != null)
            {
                this.Sources = new List<PhysicalObjectUID>();
                this.Sources.Add(source);
            }
            if (parent != null)
            {
                this.Parents = new List<ReferenceFrameUID>();
                this.Parents.Add(parent);
            }
            if (association != null)
            {
                this.Associations = new List<AssociationUID>();
                this.Associations.Add(association);
            }
            this.DataRetrievalLimits = DataLimits; 
            this.RetrievalMethod = retrievalMethod;
            this.DataHandler = null;
        }

        /// <summary>
        /// List form of the previous constructor. The lists are kept by reference, and any of them
        /// may be null, since nothing here checks.
        /// </summary>
        public ReadDataParameters(DataObjectUID threadUID, List<DataItemType> dataitemtypes, List<PhysicalObjectUID> sources, List<ReferenceFrameUID> parents, List<AssociationUID> associations, IReadDataLimits DataLimits, eDataRetrievalMethod retrievalMethod)
        {
            this.ThreadUID = threadUID;
            this.DataItemTypes = dataitemtypes;
            this.Sources = sources;
            this.Parents = parents;
            this.Associations = associations;
            this.DataRetrievalLimits = DataLimits; 
            this.RetrievalMethod = retrievalMethod;
            this.DataHandler = null;
        }

        /// <summary>
        /// Sets no item types, so DataItemTypes is null for requests built this way.
        /// </summary>
        public ReadDataParameters(DataObjectUID threadUID, List<PhysicalObjectUID> sources, List<ReferenceFrameUID> parents, List<AssociationUID> associations, IReadDataLimits DataLimits, eDataRetrievalMethod retrievalMethod)
        {
            this.ThreadUID = threadUID;
            this.Sources = sources;
            this.Parents = parents;
            this.Associations = associations;
            this.DataRetrievalLimits = DataLimits;
            this.RetrievalMethod = retrievalMethod;
            this.DataHandler = null;
        }

        /// <summary>
        /// Fills Severities instead of item types; DataItemTypes and AlarmUIDs stay null.
        /// </summary>
        public ReadDataParameters(DataObjectUID threadUID, List<eSeverity> severities, List<PhysicalObjectUID> sources, List<ReferenceFrameUID> parents, List<AssociationUID> associations, IReadDataLimits DataLimits, eDataRetrievalMethod retrievalMethod)
        {
            this.ThreadUID = threadUID;
            this.Severities = severities;
            this.Sources = sources;
            this.Parents = parents;
            this.Associations = associations;
            this.DataRetrievalLimits = DataLimits;
            this.RetrievalMethod = retrievalMethod;
            this.DataHandler = null;
        }


        public DataObjectUID ThreadUID
        {
            get
            {
                return this.m_ThreadUID;
            }
            set
            {
                this.m_ThreadUID = value;
            }
        }

        /// <summary>
        /// The getter returns the stored list, not a copy, so adding to it changes this request.
        /// </summary>
        public List<DataItemType> DataItemTypes
        {
            get
            {
                return this.m_DataItemTypes;
            }
            set
            {
                this.m_DataItemTypes = value;
            }
        }

        public List<PhysicalObjectUID> Sources
        {
            get
            {
                return this.m_Sources;
            }
            set
            {
                this.m_Sources = value;
            }
        }

        public List<ReferenceFrameUID> Parents
        {
            get
            {
                return this.m_Parents;
            }
            set
            {
                this.m_Parents = value;
            }
        }

        public List<AssociationUID> Associations
        {
            get
            {
                return this.m_Associations;
            }
            set
            {
                this.m_Associations = value;
            }
        }

        /// <summary>
        /// Backed by m_Alarms; the property name differs from the field.
        /// </summary>
        public List<DataObjectUID> AlarmUIDs
        {
            get
            {
                return this.m_Alarms;
            }
            set
            {
                this.m_Alarms = value;
            }
        }

        public List<eSeverity> Severities
        {
            get
            {
                return this.m_AlarmSeverities;
            }
            set
            {
                this.m_AlarmSeverities = value;
            }
        }

        public IReadDataLimits DataRetrievalLimits
        {
            get
            {
                return this.m_DataRetrievalLimits;
            }
            set
            {
                this.m_DataRetrievalLimits = value;
            }
        }

        public eDataRetrievalMethod RetrievalMethod
        {
            get
            {
                return this.m_RetrievalMethod;
            }
            set
            {
                this.m_RetrievalMethod = value;
            }
        }

        public int BufferSize
        {
            get
            {
                return this.m_BufferSize;
            }
            set
            {
                this.m_BufferSize = value;
            }
        }

        /// <summary>
        /// The constructors that set this write null, which is already its default, so a handler
        /// must be assigned here after construction.
        /// </summary>
        public BaseSuperDelegate DataHandler
        {
            get
            {
                return this.m_DataHandler;
            }
            set
            {
                this.m_DataHandler = value;
            }
        }

        public ObservationUID ItemUID
        {
            get
            {
                return this.m_ItemUID;
            }
            set
            {
                this.m_ItemUID = value;
            }
        }

        public ThreadStop ThreadStopObj
        {
            get
            {
                return this.m_ThreadStopObj;
            }
            set
            {
                this.m_ThreadStopObj = value;
            }
        }

        /// <summary>
        /// Holds a Thread reference only; this class never starts, joins or stops it.
        /// </summary>
        public Thread ThreadHandle
        {
            get
            {
                return this.m_ThreadHandleObj;
            }
            set
            {
                this.m_ThreadHandleObj = value;
            }
        }

        public IGenericData GenericDataOptions
        {
            get
            {
                return this.m_GenericDataOptions;
            }
            set
            {
                this.m_GenericDataOptions = value;
            }
        }

    }
}
