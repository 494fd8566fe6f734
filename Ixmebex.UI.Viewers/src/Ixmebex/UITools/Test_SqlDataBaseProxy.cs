/*
 * Supplies the same query interface from a SQL Server table for testing. SetCurrentQuery builds a
 * WHERE fragment from the event types and adds a parameterized LIKE test for the text filter. The
 * count and page reads each open a new connection, run SQL built around that fragment, bind the
 * text filter as @Like when there is one, and close the connection in a finally block. Failures
 * are logged and give 0 or the rows read so far.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Ixmebex.EventModel;
using Ixmebex.NLogger.Repository;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Helpers;

namespace Ixmebex.UITools
{
  public class Test_SqlDataBaseProxy : IDataBaseProxy
  {
    /// <summary>
    /// Every query method recreates the command and connection, and the connection field is nulled
    /// after each close.
    /// </summary>
    private SqlConnection m_SqlConnection                               = null;
    private SqlCommand    m_SqlCommand                                  = null;
    private List<eEventType>  m_EventTypes                              = null;
    private string            m_sConnection                             = @"Server=devhost.example\SQLEXPRESS;Database=EventsListViewTest;Trusted_Connection=True;";
    private string            m_sTableToUse                             = @"Events4";    
    /// <summary>
    /// Holds the filter fragment built by SetInnerWhereCondition; an empty value means no filter.
    /// </summary>
    private string            m_sInnerWhereCondition                    = String.Empty;
    private string            m_Like                                    = String.Empty;

    #region Constructors
    /// <summary>
    /// This constructor is just used for testing
    /// </summary>
    public Test_SqlDataBaseProxy(IEventUI eventUI)
    {
      
    }
    #endregion
    #region IDataBaseProxy Members

    public void SetCurrentQuery(List<eEventType> eventTypes, string sLike)
    {
      m_EventTypes = eventTypes;
      m_Like       = sLike;
      SetInnerWhereCondition(eventTypes, sLike);
    }

    public void GetCurrentQuery(out List<eEventType> eventTypes, out string sLike)
    {
      eventTypes = m_EventTypes;
      sLike      = m_Like;
    }

    public int GetEventCountForCurrentQuery()
    {
      // SELECT COUNT(*)
      // FROM dbo.Events4l
      // WHERE Message Like '%n%' AND Type = 0 OR Type = 1  OR Type = 2 OR Type = 3
      // To count indiviually type = x or type = y then simply substitute the row with type in the DataBaseProxy.cs
      int count = 0;
      m_SqlConnection = new SqlConnection(m_sConnection);
      m_SqlCommand    = new SqlCommand();
      m_SqlCommand.Connection = m_SqlConnection;
      m_SqlCommand.CommandType = CommandType.Text;

      string sql = "select count(*) from " + m_sTableToUse;
      if (m_sInnerWhereCondition.Length > 0) {
        sql = sql + " WHERE " + m_sInnerWhereCondition;
      }
      m_SqlCommand.CommandText = sql;
      AddLikeParameter(m_SqlCommand);
      try
      {
        m_SqlConnection.Open();
        // SQL Server returns COUNT(*) as an int, which is the type this cast expects.
        count = (int)m_SqlCommand.ExecuteScalar();
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);  
        count = 0;
      }
      finally
      {
        if (m_SqlConnection != null) {
          m_SqlConnection.Close();
          m_SqlConnection = null;
        }
      }
      return count;
    }

    /// <summary>
    /// DESC is passed as false, so pages come back in ascending timestamp order.
    /// </summary>
    public List<ILoggerDataItem> GetEventsForCurrentQuery(int pageBase, int pageSize)
    {
      string sql = GeneratePageGrabQuery(pageBase, pageSize, false);      
      return RetrieveData(sql);
    }

    public void ClearCachedEvents()
    {

    }

    private void SetInnerWhereCondition(List<eEventType> EventTypes, string Like)
    {
      string sEventTypes = String.Empty;
      if (EventTypes != null && EventTypes.Count > 0) {
        for (int i=0; i<EventTypes.Count; i++) {
          int sqlEventType = (int)EventTypes[i];
          if (i == 0) {
            sEventTypes = String.Format("(Type = '{0}')", sqlEventType.ToString());
          }
          else {
            sEventTypes = String.Format("{0} OR (Type = '{1}')", sEventTypes, sqlEventType.ToString());
          }
        }
      }

      string sLike = string.Empty;
      // The filter text itself never enters the SQL string; only the @Like placeholder does.
      if (!String.IsNullOrEmpty(Like)) {
        sLike = "Message LIKE '%' + @Like + '%'";
      }

      List<string> allConditions = new List<string>();
      if (!String.IsNullOrEmpty(sEventTypes))
        allConditions.Add(sEventTypes);
      if (!String.IsNullOrEmpty(sLike))
        allConditions.Add(sLike);
      int iConditions            = allConditions.Count;
      string sInnerWhereCondition = String.Empty;;
      if (iConditions > 0) {
        for (int i=0; i<iConditions; i++) {
          if (i == 0) {
            sInnerWhereCondition = String.Format("({0})", allConditions[i]);
          }
          else {
            sInnerWhereCondition = String.Format("{0} AND ({1})", sInnerWhereCondition, allConditions[i]);
          }
        }
      }
      if (sInnerWhereCondition.Length > 0) {
        sInnerWhereCondition = " ( " + sInnerWhereCondition + " ) ";
      }
      m_sInnerWhereCondition = sInnerWhereCondition;
    }

    #endregion
    private void AddLikeParameter(SqlCommand command)
    {
      // Uses the same null-or-empty test as the fragment builder, so the parameter and the
      // placeholder stay in step.
      if (!String.IsNullOrEmpty(m_Like)) {
        command.Parameters.AddWithValue("@Like", m_Like);
      }
    }

    private List<ILoggerDataItem> RetrieveData(string sSQL)
    {
      // Dependent upon having populated the query parameters
      List<ILoggerDataItem> items = new List<ILoggerDataItem>();
      m_SqlConnection = new SqlConnection(m_sConnection);
      m_SqlCommand    = new SqlCommand();
      m_SqlCommand.Connection = m_SqlConnection;
      m_SqlCommand.CommandType = CommandType.Text;
      m_SqlCommand.CommandText = sSQL;
      AddLikeParameter(m_SqlCommand);

      try
      {
        m_SqlConnection.Open();
        SqlDataReader reader       = m_SqlCommand.ExecuteReader();
        if (reader.HasRows)
        {          
          while (reader.Read())
          {
            // Each row becomes an Event with its type and message and an InstrumentTime built from
            // the tick and originator columns, and is wrapped with CommonTime.MinValue as its
            // common time.
            long    ticks                      = (long)reader["InstrumentTimeStampTicks"];
            long    timeoriginatoruid          = (long)reader["TimeOriginatorUID"];
            InstrumentTime instrumenttimestamp = new InstrumentTime(ticks, timeoriginatoruid);                        
            // Type is read as a byte and widened before the enum cast.
            short   type                       = (byte)reader["Type"];            
            string  message                    = (string)reader["Message"];
            IEvent  iEvent                     = new Event(null, null, null, instrumenttimestamp, (eEventType)type, message, false);            
            items.Add(new LoggerDataItem(iEvent, CommonTime.MinValue));
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure is logged, and the rows read before it are returned.
        WindowsEvent.Log(ex);        
      }
      finally
      {
        if (m_SqlConnection != null) {
          m_SqlConnection.Close();
          m_SqlConnection = null;
        }
      }
      return items;
    }

    /// <summary>
    /// Skips the first PageBase rows by excluding the RecordUIDs of the PageBase lowest-numbered
    /// matching records, then takes the next PageSize. For base 200 and size 100 the shape is
    /// SELECT TOP 100 ... WHERE ( filter AND RecordUID NOT IN (SELECT TOP 200 RecordUID ... WHERE
    /// filter Order By RecordUID) ) ORDER BY [TimeStamp] ASC. With base 0 the inner TOP 0 returns
    /// nothing, so no rows are excluded.
    /// </summary>
    private string GeneratePageGrabQuery(int PageBase, int PageSize, bool DESC)
    {
      string sql = "WHERE ( ";
      if (!String.IsNullOrEmpty(m_sInnerWhereCondition)) {
        sql = sql + m_sInnerWhereCondition + " AND ";
      }
      sql = sql + "RecordUID  NOT IN(SELECT TOP " + PageBase.ToString() + " RecordUID From " + m_sTableToUse + "\n";
      if (!String.IsNullOrEmpty(m_sInnerWhereCondition)) {
        sql = sql + "         WHERE" + m_sInnerWhereCondition + "\n";
      }
      sql = sql + "              Order By RecordUID) )\n";
      
      string sDESC = "ASC";
      if (DESC)      
        sDESC = "DESC";   
   
      string sOrderBy = "ORDER BY [TimeStamp] " + sDESC;
      sql = "SELECT TOP " + PageSize.ToString() + " " + "RecordUID, [TimeStamp], [InstrumentTimeStampTicks], [TimeOriginatorUID], [Type], [Message] FROM " + m_sTableToUse + " \n" +
            sql + sOrderBy;
      return sql;
    }
  }
}
