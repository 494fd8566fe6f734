/*
 * Carries the results of repository reads to callers' handlers as serializable event arguments.
 * ReceivedLoggerDataEventArgs wraps a batch of typed logger items together with the data kinds
 * involved and a completion flag, and can also carry a connection string.
 * ReceivedGenericDataEventArgs does the same for nested lists of plain object values. Each of
 * these two has a count-only constructor that leaves Data null, so a handler must check Data
 * before using it and fall back on Count. ReceivedFromToDateTimeEventArgs delivers a time range
 * and DatabaseEventArgs names one database; every value is fixed at construction and exposed
 * read-only.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Observations;

namespace Ixmebex.NLogger.Repository
{
   [Serializable]
   public class ReceivedLoggerDataEventArgs : EventArgs
   {
      /// <summary>
      /// Null only when the count-only constructor built the instance; otherwise a list, possibly
      /// empty.
      /// </summary>
      List<ILoggerDataItem> m_Data;
      Boolean m_RetrievalComplete;
      /// <summary>
      /// Captured once at construction while the list is kept by reference, so items added to that
      /// list later are not reflected in Count.
      /// </summary>
      int m_Count;
      List<DataItemType> m_DataTypes;
      /// <summary>
      /// Only the four-argument list constructor sets this; every other constructor leaves
      /// ConnectionStr null.
      /// </summary>
      String m_sConnection;
      public ReceivedLoggerDataEventArgs(List<ILoggerDataItem> data, List<DataItemType> types, Boolean bRetrievalComplete)
      {
         m_Data = data;
         m_RetrievalComplete = bRetrievalComplete;
         m_DataTypes = types;
         m_Count = 0;
         // A null list gives Count 0 and leaves Data null instead of throwing.
         if (data != null)
            m_Count = data.Count;
      }

      public ReceivedLoggerDataEventArgs(List<ILoggerDataItem> data, List<DataItemType> types, Boolean bRetrievalComplete, String ConStr)
      {
         m_Data = data;
         m_RetrievalComplete = bRetrievalComplete;
         m_DataTypes = types;
         m_sConnection = ConStr;
         m_Count = 0;
         if (data != null)
            m_Count = data.Count;
      }

      /// <summary>
      /// Single-item form always allocates a fresh list, so Data is never null here: a null item
      /// gives an empty list with Count 0, and a real item gives a one-element list with Count 1.
      /// </summary>
      public ReceivedLoggerDataEventArgs(ILoggerDataItem data, List<DataItemType> types, Boolean bRetrievalComplete)
      {
         m_Data = new List<ILoggerDataItem>();
         m_Count = 0;
         if (data != null)
         {
            m_Data.Add(data);
            m_Count = 1;
         }
         m_DataTypes = types;
         m_RetrievalComplete = bRetrievalComplete;
      }

      /// <summary>
      /// Count-only form: Data is null and Count is whatever the caller passes, with no check, so
      /// even a negative number passes through unchanged.
      /// </summary>
      public ReceivedLoggerDataEventArgs(int nCount, List<DataItemType> types, Boolean bRetrievalComplete)
      {
         m_Data = null;
         m_Count = nCount;
         m_DataTypes = types;
         m_RetrievalComplete = bRetrievalComplete;
      }

      public List<ILoggerDataItem> Data
      {
         get { return m_Data; }
      }

      public Boolean RetrievalComplete
      {
         get { return m_RetrievalComplete; }
      }

      public int Count
      {
         get { return m_Count; }
      }

      public List<DataItemType> DataTypes
      {
         get { return m_DataTypes; }
      }

      public String ConnectionStr
      {
         get { return m_sConnection; }
      }

   }

   [Serializable]
   public class ReceivedGenericDataEventArgs : EventArgs
   {
      /// <summary>
      /// Count is taken from the outer list only, so it counts inner lists and not the values
      /// inside them.
      /// </summary>
      List<List<object>> m_Data;
      Boolean m_RetrievalComplete;
      int m_Count;
      /// <summary>
      /// As with the logger form, a null list gives Count 0 and Data stays null.
      /// </summary>
      public ReceivedGenericDataEventArgs(List<List<object>> data, Boolean bRetrievalComplete)
      {
         m_Data = data;
         m_RetrievalComplete = bRetrievalComplete;
         m_Count = 0;
         if (data != null)
            m_Count = data.Count;
      }

      public ReceivedGenericDataEventArgs(int nCount, Boolean bRetrievalComplete)
      {
         m_Data = null;
         m_Count = nCount;
         m_RetrievalComplete = bRetrievalComplete;
      }

      public List<List<object>> Data
      {
         get { return m_Data; }
      }

      public Boolean RetrievalComplete
      {
         get { return m_RetrievalComplete; }
      }

      public int Count
      {
         get { return m_Count; }
      }
   }

   [Serializable]
   public class ReceivedFromToDateTimeEventArgs : EventArgs
   {
      /// <summary>
      /// Both ends start at CommonTime.MinValue, but the only constructor always overwrites them
      /// with the caller's values.
      /// </summary>
      Ixmebex.Helpers.CommonTime m_From = Ixmebex.Helpers.CommonTime.MinValue;
      Ixmebex.Helpers.CommonTime m_To = Ixmebex.Helpers.CommonTime.MinValue;
      public ReceivedFromToDateTimeEventArgs(Ixmebex.Helpers.CommonTime From, Ixmebex.Helpers.CommonTime To)
      {
         m_From = From;
         m_To = To;
      }


      public Ixmebex.Helpers.CommonTime From
      {
         get { return m_From; }
      }

      public Ixmebex.Helpers.CommonTime To
      {
         get { return m_To; }
      }
   }

   [Serializable]
   public class DatabaseEventArgs : EventArgs
   {
      String m_DatabaseName;
      public DatabaseEventArgs(String sDatabaseName)
      {
         m_DatabaseName = sDatabaseName;
      }

      public String Name
      {
         get { return m_DatabaseName; }
      }
   }
}
