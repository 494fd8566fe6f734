/*
 * Checks XML records read from a SQL Server or SQLite repository against a set of XPath queries
 * and reduces them to one pass/fail value for each repository read. ReadData picks the reader that
 * matches the repository type. Each reader builds its SQL from an explicit query or from the Legs
 * ranges, runs it, and parses the XML column once for each distinct RecordUID. The result flag is
 * added to a result list owned by the caller, which grows across calls until the last repository,
 * when the list is fired to subscribers and the caller's reference is set to null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;

using Ixmebex.NLogger.Helper;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;


namespace Ixmebex.NLogger.Repository
{
  [Serializable]
  class  GenericXPathQueriedXml : DataItemLog
  {
    /// <summary>
    /// Time ranges turned into a select statement when the query details carry no explicit query;
    /// set through Legs before reading.
    /// </summary>
    List<IFromToDateTime> m_RepositoryLegs;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="repository">The repository settings to use for data retreival</param>
    /// <param name="receivedDataHandler">Delegate used to send data</param>
    public GenericXPathQueriedXml(IRepositoryDetails repository,
      BaseSuperDelegate receivedDataHandler) : base(repository)
    {
      // Only a non-null handler is subscribed; the results fired after the last repository reach
      // subscribers through RxDataHandler.
      if (receivedDataHandler != null)
      {
        this.RxDataHandler.SubscribeTo(receivedDataHandler, 0);
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="sqliteCon">SQLite connection object for transactions outside of buffer files</param>
    /// <param name="sqliteTran">SQLite transaction object for transactions outside of buffer files </param>
    public GenericXPathQueriedXml(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
      : base(sqliteCon, sqliteTran)
    {
    }


    public List<IFromToDateTime> Legs
    {
      get
      {
        return m_RepositoryLegs;
      }

      set
      {
        m_RepositoryLegs = value;
      }
    }

    /// <summary>
    /// Read Repository Data
    /// </summary>
    /// <param name="XPathQueriedXmlData">GenericXPathQueriedXML details</param>
    /// <param name="bLastRepository">Last repository?</param>
    /// <param name="RetrievedData">list to save retreived data to</param>
    /// <returns>Records retrieved</returns>
    public int ReadData(IGenericXPathQueriedXMLData XPathQueriedXmlData, bool bLastRepository, ref List<List<object>> RetrievedData)
    {
      // Zero is returned for any repository type other than SQL Server or SQLite, and when a
      // reader throws; the exception is logged, not passed on.
      int retDataCount = 0;
      try
      {
        if (this.RepositoryType == eRepositoryType.SQLServer)
        {
          retDataCount = ReadSQLServerData(XPathQueriedXmlData, bLastRepository, ref RetrievedData);
        }
        else if (this.RepositoryType == eRepositoryType.SQLite)
        {
          retDataCount = ReadSQLiteData(XPathQueriedXmlData, bLastRepository, ref RetrievedData);
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[EL] Unexpected exception thrown when reading data."); 
      }
      return retDataCount;
    }

    #region Read SQL Server Data

    /// <summary>
    /// SQL Server Read Repository Data
    /// </summary>
    /// <param name="XPathQueriedXmlData">GenericXPathQueriedXML details</param>
    /// <param name="RetrievedData">List to save retrieved data to</param>
    /// <returns>Records retrieved</returns>
    public int ReadSQLServerData(IGenericXPathQueriedXMLData XPathQueriedXmlData,
        bool bLastRepository,
        ref List<List<object>> RetrievedData)
    {
      int retDataCount = 0;
      // Row count on entry, so the return value covers only rows added by this call.
      int startingCount = 0;

      if (RetrievedData != null)
      {
        startingCount = RetrievedData.Count;
      }

      List<object> rowData = new List<object>();
      
      try
      {
        // The as-cast gives null for any other implementation of the interface, so the next
        // property access throws and the outer catch logs it and returns 0.
        GenericXPathQueriedXMLData xPathQueriedXmlData = XPathQueriedXmlData as GenericXPathQueriedXMLData;

        string xmlDataQuery = string.Empty;

        // First: Read data
        if (string.IsNullOrEmpty(xPathQueriedXmlData.XmlDataQuery) && Legs != null)
        {
          xmlDataQuery = xPathQueriedXmlData.GetLegsSelect(Legs);
        }
        else if (!string.IsNullOrEmpty(xPathQueriedXmlData.XmlDataQuery))
        {
          xmlDataQuery = xPathQueriedXmlData.XmlDataQuery;
        }

        using (Connection = new SqlConnection(this.ConnectionString))
        {
          Command = new SqlCommand();

          if (Connection != null && Command != null)
          {
            Command.Connection = Connection;
            Command.CommandType = System.Data.CommandType.Text;
            Command.CommandText = xmlDataQuery;
            // SqlClient raises a timeout after 60 seconds, which the outer catch logs.
            Command.CommandTimeout = 60;

            Connection.Open();

            Reader = Command.ExecuteReader();
            
            // One flag covers the whole result set: it starts true, so no rows or no XPath queries
            // count as success, and one query that fails on any record makes it false for the rest
            // of the read.
            bool bAllConditionsSatisfied = true;

            if (Reader.HasRows == true)
            {
              // UIDs already checked; later rows with the same UID are skipped so each record is
              // tested only once.
              List<int> lRecordUIDs = new List<int>();

              while (Reader.Read() == true)
              {
                try
                {
                  int iRecordUid = base.ExtractRecordsDataValue("RecordUID", 0);
                  string sXmlData = ExtractRecordsDataValue(XPathQueriedXmlData.XMLColumn, string.Empty);

                  if(!lRecordUIDs.Contains(iRecordUid))
                  {

                    try
                    {


                      XmlDocument doc = new XmlDocument();
                      // LoadXml throws on text that is not well-formed XML; the inner catch logs
                      // it and clears the flag.
                      doc.LoadXml(sXmlData);

                      XmlNode rootNode = doc.DocumentElement;

                      foreach (string sXPath in xPathQueriedXmlData.XPathQueries)
                      {
                        // Queries run from the document node, so a relative path such as "a/b"
                        // starts at root element a; an empty match list counts as a failed
                        // condition, and an invalid XPath throws into the inner catch.
                        XmlNodeList xnList = doc.SelectNodes(sXPath);
                        if (xnList == null || (xnList != null && xnList.Count == 0))
                        {
                          bAllConditionsSatisfied = false;
                        }
                      }
                    }
                    catch(Exception ex)
                    {
                      bAllConditionsSatisfied = false;
                      WindowsEvent.Log(ex);
                    }

                    // Recorded even when parsing failed, so rows repeating this UID are not parsed
                    // again.
                    lRecordUIDs.Add(iRecordUid);
                  }

                }
                catch (Exception ex)
                {
                  WindowsEvent.Log(ex);
                }
              }
            }

            Reader.Close();

            // The single flag becomes a one-element row, added whether or not any rows came back.
            rowData.Add(bAllConditionsSatisfied);

            // The first repository may pass null; later calls reuse the list handed back through
            // ref.
            if (RetrievedData == null)
            {
              RetrievedData = new List<List<object>>();
            }

            RetrievedData.Add(rowData);

            if (this.RxDataHandler != null)
            {
              if (bLastRepository == true)
              {
                // The whole list gathered across repositories is sent at once. The caller's
                // reference is then cleared, so the next round starts from a new list and this
                // call returns 0.
                this.RxDataHandler.Fire(this, new ReceivedGenericDataEventArgs(RetrievedData, true));

                RetrievedData = null;
              }

              if (RetrievedData != null)
              {
                // With 2 rows on entry and 3 after, this returns 3 - 2 = 1; if RxDataHandler is
                // null the count stays 0 even though a row was added.
                retDataCount += (RetrievedData.Count - startingCount);
              }
            }
          }
          // The using block also disposes the connection when an exception skips this Close.
          Connection.Close();
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[EL] Unexpected exception thrown when reading data."); 
      }

      return retDataCount;
    }
    #endregion Read SQL Server Data

    #region Read SQLite Data
    /// <summary>
    /// SQLite Read Repository Data
    /// </summary>
    /// <param name="XPathQueriedXmlData">GenericXPathQueriedXML details</param>
    /// <param name="RetrievedData">List to save retrieved data to</param>
    /// <returns>Records retrieved</returns>
    public int ReadSQLiteData(IGenericXPathQueriedXMLData XPathQueriedXmlData,
        bool bLastRepository,
        ref List<List<object>> RetrievedData)
    {
      int retDataCount = 0;
      int startingCount = 0;

      if (RetrievedData != null)
      {
        startingCount = RetrievedData.Count;
      }

      List<object> rowData = new List<object>();

      try
      {
        // Same selection and flag logic as the SQL Server reader, with the base SQLite members in
        // place of the SqlClient ones.
        GenericXPathQueriedXMLData xPathQueriedXmlData = XPathQueriedXmlData as GenericXPathQueriedXMLData;

        string xmlDataQuery = string.Empty;

        // First: Read data
        if (string.IsNullOrEmpty(xPathQueriedXmlData.XmlDataQuery) && Legs != null)
        {
          xmlDataQuery = xPathQueriedXmlData.GetLegsSelect(Legs);
        }
        else if (!string.IsNullOrEmpty(xPathQueriedXmlData.XmlDataQuery))
        {
          xmlDataQuery = xPathQueriedXmlData.XmlDataQuery;
        }

        // Requests a read-only connection for this repository through the base helper.
        using (SQLiteCon = base.GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
        {
          SQLiteCmd = SQLiteCon.CreateCommand();

          if (SQLiteCon != null && SQLiteCmd != null)
          {
            SQLiteCmd.CommandType = System.Data.CommandType.Text;
            SQLiteCmd.CommandText = xmlDataQuery;

            // No command timeout is set here, so the provider default applies.
            SQLiteReader = SQLiteCmd.ExecuteReader();
            bool bAllConditionsSatisfied = true;

            if (SQLiteReader.HasRows)
            {
              // UIDs are held as long here, while the SQL Server reader uses int.
              List<long> lRecordUIDs = new List<long>();

              while (SQLiteReader.Read())
              {
                try
                {
                  long iRecordUid = base.ExtractSQLiteRecordsDataValue("RecordUID", 0);
                  string sXmlData = ExtractSQLiteRecordsDataValue(XPathQueriedXmlData.XMLColumn, string.Empty);

                  if(!lRecordUIDs.Contains(iRecordUid))
                  {

                    try
                    {

                      XmlDocument doc = new XmlDocument();
                      // Malformed XML throws into the inner catch, and the flag is cleared
                      // for that record.
                      doc.LoadXml(sXmlData);

                      XmlNode rootNode = doc.DocumentElement;

                      foreach (string sXPath in xPathQueriedXmlData.XPathQueries)
                      {
                        // An empty match list clears the shared flag for the whole read, as it
                        // does in the SQL Server reader.
                        XmlNodeList xnList = doc.SelectNodes(sXPath);
                        if (xnList == null || (xnList != null && xnList.Count == 0))
                        {
                          bAllConditionsSatisfied = false;
                        }
                      }
                    }
                    catch (Exception ex)
                    {
                      bAllConditionsSatisfied = false;
                      WindowsEvent.Log(ex);
                    }
                    
                    // Marked as seen even after a parse failure, so duplicate rows are skipped.
                    lRecordUIDs.Add(iRecordUid);
                  }
                }
                catch (Exception ex)
                {
                  WindowsEvent.Log(ex);
                }
              }
            }

            SQLiteReader.Close();
            
            // One boolean row is added for each repository read, even when the query returned
            // nothing.
            rowData.Add(bAllConditionsSatisfied);

            if (RetrievedData == null)
            {
              RetrievedData = new List<List<object>>();
            }

            RetrievedData.Add(rowData);

            if (this.RxDataHandler != null)
            {
              if (bLastRepository == true)
              {
                // After firing, the caller's reference is set to null, so the next first call
                // builds a fresh list.
                this.RxDataHandler.Fire(this, new ReceivedGenericDataEventArgs(RetrievedData, true));

                RetrievedData = null;
              }

              if (RetrievedData != null)
              {
                // Counts only the rows added by this call, normally 1, and only when a handler
                // exists.
                retDataCount += (RetrievedData.Count - startingCount);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex, "[LOG]:[EL] Unexpected exception thrown when reading data."); 
      }
      // Returns 0 after an exception or after the last repository has fired.
      return retDataCount;
    }
    #endregion Read SQLite Data
  }
}
