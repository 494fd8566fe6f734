/*
 * Describes the limits of one read request: a time window, direction, row cap, decimation,
 * event-type and text filters, log type, field list and retrieval mode. The constructors cover
 * common combinations and fill every option they do not take with the same defaults: no direction,
 * TopN 0, decimation 1, an empty Like, Index -1, data log, raw retrieval, an estimate filter of 1
 * and a fixed schema string. A copy constructor carries every field across. All properties are
 * plain virtual get/set pairs with no checks, so only one constructor enforces any range.
 * Instances are passed as IReadDataLimits to the IReadData methods.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.EventModel;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
   [Serializable]
   public class ReadDataLimits : IReadDataLimits
   {
      /// <summary>
      /// A plain int whose values carry no meaning inside this class; every constructor except the
      /// default one takes it as a trailing optional argument that defaults to 0.
      /// </summary>
      int m_eQuery;
      /// <summary>
      /// From and To both start at CommonTime.MinValue, and the default constructor leaves them at
      /// that value.
      /// </summary>
      CommonTime m_From = CommonTime.MinValue;
      CommonTime m_To = CommonTime.MinValue;
      eDirection m_Direction;
      int m_TopN;
      /// <summary>
      /// Every constructor starts this at 1, but only the six-argument numeric overload raises
      /// values below 1; the eight-argument overload and the setter store whatever they are given.
      /// </summary>
      Int32 m_OrderOfDecimation;
      /// <summary>
      /// No constructor except the copy constructor sets this, so it stays 0 until the setter or a
      /// copy assigns it.
      /// </summary>
      Int64 m_TotalRecordCount;
      List<eEventType> m_EventTypes;
      String m_Like;
      /// <summary>
      /// Defaults to -1 in most constructors but to 0 in the log-type constructor, so code that
      /// tests for -1 treats limits built the two ways differently.
      /// </summary>
      int m_Index;
      /// <summary>
      /// Stays null unless the event-log constructor, the copy constructor or the setter assigns
      /// it.
      /// </summary>
      DataObjectUID m_InstanceUID;
      /// <summary>
      /// eDataLog in every constructor except the event-log one, which forces eEventLog, and the
      /// log-type one, which takes the caller's value.
      /// </summary>
      eLogType m_eLogType;
      /// <summary>
      /// Left null by every constructor except the copy constructor, which shares the source's list
      /// instead of cloning it.
      /// </summary>
      List<String> m_Fields;
      /// <summary>
      /// Both include flags start false in every constructor and change only through their setters
      /// or a copy.
      /// </summary>
      Boolean m_bIncludePreviousRecord;
      Boolean m_bIncludePostRecord;
      eDataTypeRetrieval m_DataTypeRetrieval;
      /// <summary>
      /// Defaults to 1; only the constructors that also take an eDataTypeRetrieval set it from the
      /// caller.
      /// </summary>
      Int64 m_EstimateFilterUID;
      /// <summary>
      /// Every constructor writes the same literal, so the value changes only through the setter or
      /// a copy.
      /// </summary>
      String m_SchemaVersion;

      public ReadDataLimits()
      {
         // Assigning through virtual properties means an overriding setter in a derived class runs
         // here, before that derived class's own constructor body has run.
         Query = 0;
         From = CommonTime.MinValue;
         To = CommonTime.MinValue;
         Direction = eDirection.None;
         TopN = 0;
         m_OrderOfDecimation = 1;
         m_Like = String.Empty;
         m_Index = -1;
         m_EventTypes = null;
         m_eLogType = eLogType.eDataLog;
         m_bIncludePreviousRecord = false;
         m_bIncludePostRecord = false;
         m_DataTypeRetrieval = eDataTypeRetrieval.Raw;
         m_EstimateFilterUID = 1;
         m_SchemaVersion = "1.0.0.1";
      }

      public ReadDataLimits(CommonTime from, CommonTime to, int query = 0)
      {
         Query = query;
         From = from;
         To = to;
         Direction = eDirection.None;
         TopN = 0;
         m_OrderOfDecimation = 1;
         m_Like = String.Empty;
         m_Index = -1;
         m_EventTypes = null;
         m_eLogType = eLogType.eDataLog;
         m_bIncludePreviousRecord = false;
         m_bIncludePostRecord = false;
         m_DataTypeRetrieval = eDataTypeRetrieval.Raw;
         m_EstimateFilterUID = 1;
         m_SchemaVersion = "1.0.0.1";
      }

      /// <summary>
      /// Window plus retrieval mode and estimate filter UID; direction stays None and TopN stays 0.
      /// </summary>
      public ReadDataLimits(CommonTime from, CommonTime to, eDataTypeRetrieval eDataType, Int64 FilterUID, int query = 0)
      {
         Query = query;
         From = from;
         To = to;
         Direction = eDirection.None;
         TopN = 0;
         m_OrderOfDecimation = 1;
         m_Like = String.Empty;
         m_Index = -1;
         m_EventTypes = null;
         m_eLogType = eLogType.eDataLog;
         m_bIncludePreviousRecord = false;
         m_bIncludePostRecord = false;

         m_DataTypeRetrieval = eDataType;
         m_EstimateFilterUID = FilterUID;
         m_SchemaVersion = "1.0.0.1";
      }

      public ReadDataLimits(CommonTime from, CommonTime to, eDirection direction, int query = 0)
      {
         Query = query;
         From = from;
         To = to;
         Direction = direction;
         TopN = 0;
         m_OrderOfDecimation = 1;
         m_Like = String.Empty;
         m_Index = -1;
         m_EventTypes = null;
         m_eLogType = eLogType.eDataLog;
         m_bIncludePreviousRecord = false;
         m_bIncludePostRecord = false;

         m_DataTypeRetrieval = eDataTypeRetrieval.Raw;
         m_EstimateFilterUID = 1;
         m_SchemaVersion = "1.0.0.1";
      }

      public ReadDataLimits(CommonTime from, CommonTime to, eDirection direction, Int32 topN, int query = 0)
      {
         Query = query;
         From = from;
         To = to;
         Direction = direction;
         TopN = topN;
         m_OrderOfDecimation = 1;
         m_Like = String.Empty;
         m_Index = -1;
         m_EventTypes = null;
         m_eLogType = eLogType.eDataLog;
         m_bIncludePreviousRecord = false;
         m_bIncludePostRecord = false;

         m_DataTypeRetrieval = eDataTypeRetrieval.Raw;
         m_EstimateFilterUID = 1;
         m_SchemaVersion = "1.0.0.1";
      }

      /// <summary>
      /// Stores orderofDecimation unchanged, so passing 0 keeps 0 here, while the six-argument
      /// numeric overload would turn it into 1.
      /// </summary>
      public ReadDataLimits(CommonTime from, CommonTime to, eDirection direction, Int32 topN, Int32 orderofDecimation, eDataTypeRetrieval eDataType, Int64 FilterUID, int query = 0)
      {
         Query = query;
         From = from;
         To = to;
         Direction = direction;
         TopN = topN;
         m_OrderOfDecimation = orderofDecimation;
         m_Like = String.Empty;
         m_Index = -1;
         m_EventTypes = null;
         m_eLogType = eLogType.eDataLog;
         m_bIncludePreviousRecord = false;
         m_bIncludePostRecord = false;

         m_DataTypeRetrieval = eDataType;
         m_EstimateFilterUID = FilterUID;
         m_SchemaVersion = "1.0.0.1";
      }

      public ReadDataLimits(CommonTime from, CommonTime to, eDirection direction, Int32 topN, Int32 orderofDecimation, int query = 0)
      {
         Query = query;
         From = from;
         To = to;
         Direction = direction;
         TopN = topN;
         m_Like = String.Empty;
         m_Index = -1;
         // Clamp for decimation: for example 0 or -5 becomes 1, while 4 stays 4.
         if (orderofDecimation < 1)
            orderofDecimation = 1;
         OrderOfDecimation = orderofDecimation;
         m_EventTypes = null;
         m_eLogType = eLogType.eDataLog;
         m_bIncludePreviousRecord = false;
         m_bIncludePostRecord = false;

         m_DataTypeRetrieval = eDataTypeRetrieval.Raw;
         m_EstimateFilterUID = 1;
         m_SchemaVersion = "1.0.0.1";
      }

      /// <summary>
      /// Event-log form: forces eEventLog and stores the caller's event-type list by reference, so
      /// later edits to that list show up in these limits.
      /// </summary>
      public ReadDataLimits(CommonTime from, CommonTime to, eDirection direction, List<eEventType> eventtypes, String like, int index, Int32 topN, DataObjectUID instanceUID, int query = 0)
      {
         Query = query;
         From = from;
         To = to;
         Direction = direction;
         m_OrderOfDecimation = 1;
         m_EventTypes = eventtypes;
         m_Like = like;
         m_Index = index;
         TopN = topN;
         InstanceUID = instanceUID;
         m_eLogType = eLogType.eEventLog;
         m_bIncludePreviousRecord = false;
         m_bIncludePostRecord = false;

         m_DataTypeRetrieval = eDataTypeRetrieval.Raw;
         m_EstimateFilterUID = 1;
         m_SchemaVersion = "1.0.0.1";
      }

      /// <summary>
      /// The only constructor that sets Index to 0 instead of -1, Like to "" and InstanceUID
      /// explicitly to null, while keeping the caller's log type.
      /// </summary>
      public ReadDataLimits(CommonTime from, CommonTime to, eDirection direction, eLogType eType, Int32 query = 0)
      {
         Query = query;
         From = from;
         To = to;
         Direction = direction;
         m_OrderOfDecimation = 1;
         m_EventTypes = null;
         m_Like = "";
         m_Index = 0;
         TopN = 0;
         InstanceUID = null;
         m_eLogType = eType;
         m_bIncludePreviousRecord = false;
         m_bIncludePostRecord = false;
         m_DataTypeRetrieval = eDataTypeRetrieval.Raw;
         m_EstimateFilterUID = 1;
         m_SchemaVersion = "1.0.0.1";
      }

      /// <summary>
      /// A null lim throws here. The EventTypes and Fields lists are shared with lim rather than
      /// cloned, so editing either list changes both instances.
      /// </summary>
      public ReadDataLimits(ReadDataLimits lim)
      {
         Query = lim.Query;
         From = lim.From;
         To = lim.To;
         Direction = lim.Direction;
         m_OrderOfDecimation = lim.m_OrderOfDecimation;
         m_EventTypes = lim.EventTypes;
         m_Like = lim.m_Like;
         m_Index = lim.m_Index;
         TopN = lim.TopN;
         InstanceUID = lim.InstanceUID;
         m_eLogType = lim.m_eLogType;
         m_bIncludePreviousRecord = lim.m_bIncludePreviousRecord;
         m_bIncludePostRecord = lim.m_bIncludePostRecord;

         m_DataTypeRetrieval = lim.m_DataTypeRetrieval;
         m_EstimateFilterUID = lim.m_EstimateFilterUID;
         m_SchemaVersion = lim.m_SchemaVersion;
         m_Fields = lim.Fields;
         m_TotalRecordCount = lim.TotalRecordCount;
      }


      public virtual int Query
      {
         get { return m_eQuery; }
         set { m_eQuery = value; }
      }
      public virtual CommonTime From
      {
         get { return m_From; }
         set { m_From = value; }
      }

      public virtual CommonTime To
      {
         get { return m_To; }
         set { m_To = value; }
      }

      public virtual eDirection Direction
      {
         get { return m_Direction; }
         set { m_Direction = value; }
      }

      public virtual Int32 TopN
      {
         get { return m_TopN; }
         set { m_TopN = value; }
      }

      public virtual Int32 OrderOfDecimation
      {
         get { return m_OrderOfDecimation; }
         set { m_OrderOfDecimation = value; }
      }
      public virtual Int64 TotalRecordCount
      {
         get { return m_TotalRecordCount; }
         set { m_TotalRecordCount = value; }
      }

      public virtual List<eEventType> EventTypes
      {
         get { return m_EventTypes; }
         set { m_EventTypes = value; }
      }

      public virtual String Like
      {
         get { return m_Like; }
         set { m_Like = value; }
      }

      public virtual int Index
      {
         get { return m_Index; }
         set { m_Index = value; }
      }

      public virtual DataObjectUID InstanceUID
      {
         get { return m_InstanceUID; }
         set { m_InstanceUID = value; }
      }

      public virtual eLogType eType
      {
         get { return m_eLogType; }
         set { m_eLogType = value; }
      }

      public virtual List<String> Fields
      {
         get { return m_Fields; }
         set { m_Fields = value; }
      }

      public virtual Boolean IncludePreviousRecord
      {
         get { return m_bIncludePreviousRecord; }
         set { m_bIncludePreviousRecord = value; }
      }

      public virtual Boolean IncludePostRecord
      {
         get { return m_bIncludePostRecord; }
         set { m_bIncludePostRecord = value; }
      }

      public virtual eDataTypeRetrieval DataTypeRetrieval
      {
         get { return m_DataTypeRetrieval; }
         set { m_DataTypeRetrieval = value; }
      }

      public virtual Int64 EstimateFilterUID
      {
         get { return m_EstimateFilterUID; }
         set { m_EstimateFilterUID = value; }
      }

      public virtual String SchemaVersion
      {
         get { return m_SchemaVersion; }
         set { m_SchemaVersion = value; }
      }

      /// <summary>
      /// Query, event types, log type, fields, retrieval mode and the include flags are left out,
      /// so two limits that print the same text can still select different data.
      /// </summary>
      public override string ToString()
      {
         return String.Format("Data Retrieval limits (From = {0}, To = {1}, Direction = {2}, TopN = {3}, OrderOfDecimation = {4}, Like = {5} Index={6})", From, To, Direction, TopN, OrderOfDecimation, Like, Index);
      }

   }
}
