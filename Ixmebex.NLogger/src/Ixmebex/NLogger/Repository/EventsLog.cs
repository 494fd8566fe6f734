/*
 * Persists and retrieves event records in a logger repository that is either SQL Server or SQLite,
 * chosen by the inherited RepositoryType. Queries are built by joining filter fragments for date,
 * event type, source, parent, association, decimation and message text. Paging excludes the first
 * Index matching RecordUIDs through a NOT IN subquery that repeats the same filter and order. The
 * read methods run that text, turn each row into an Event wrapped in a LoggerDataItem, and either
 * hand full batches to RxDataHandler or build them up in the caller's ref list across several
 * repositories. Bulk insertion works only on a connection and transaction supplied by the caller,
 * and two static parsers rebuild events from comma-separated log lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Event = Ixmebex.EventModel.Event;

namespace Ixmebex.NLogger.Repository
{
	/// <summary>
	/// Event-specific repository access built on DataItemLog, which supplies the connection,
	/// command, reader, handler and SQL fragment helpers; the read and insert methods assign those
	/// shared inherited members rather than locals.
	/// </summary>
	[Serializable]
	internal class EventsLog : DataItemLog
	{
		///<summary>
		///<para>
		///Constructor.
		///</para>
		///</summary>
		public EventsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler) : base(repository)
		{
			// Only a non-null handler is subscribed, so passing null adds no subscriber to
			// RxDataHandler here.
			if (receivedDataHandler != null)
			{
				RxDataHandler.SubscribeTo(receivedDataHandler, 0);
			}
		}
		
		
		///<summary>
		///<para>
		///Constructor.
		///</para>
		///<para>
		///This version uses an existing connection, used for the purposes of
		///inserting a set of records as quickly as possible.
		///</para>
		///<para>
		///In this case the caller will manage the opening and closing of the
		///database connection, and the committing of the transaction.
		///</para>
		///</summary>
		public EventsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran) : base(sqliteCon,sqliteTran)
		{}

		/// <summary>
		/// Dispatches on the inherited RepositoryType, and any other type returns 0 without running
		/// a query. The result counts rows this call passed to the subscriber, not the size of
		/// RetrievedData, which the callee may replace or set to null.
		/// </summary>
		public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
		{
			int nTotalRecordsRead = 0;

			if(RepositoryType == eRepositoryType.SQLServer)
				nTotalRecordsRead = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
			else if(RepositoryType == eRepositoryType.SQLite)
				nTotalRecordsRead = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);

			return(nTotalRecordsRead);
		}

		/// <summary>
		/// Returns an empty string for a repository type other than SQL Server or SQLite, and also
		/// when the chosen generator catches an exception, so empty text means no query was built.
		/// </summary>
		public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeRecordCount)
		{
			string strSQL = "";

			//NOTE: 
			//		These methods return either the TSQL or SQLite specific SQL.
			//		They call SQL generator methods which are specific to their DBMS, and 
			//		which check for NULL parameters.
			if (RepositoryType == eRepositoryType.SQLServer)
				strSQL = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeRecordCount);
			else if (RepositoryType == eRepositoryType.SQLite)
				strSQL = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeRecordCount);

			return(strSQL);
		}

		/// <summary>
		/// Builds a COUNT over the same filters as GenerateSQLStatement, giving the number of
		/// matching rows whatever the paging position is.
		/// </summary>
		public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
		{
			string strSQL = string.Empty;
			
			//NOTE: 
			//		These methods return either the TSQL or SQLite specific SQL.
			//		They call SQL generator methods which are specific to their DBMS, and 
			//		which check for NULL parameters.
			if (RepositoryType == eRepositoryType.SQLServer)
				strSQL = GenerateCountTSQLStatement (Sources, Parents, Associations, DataLimits);
			else if (RepositoryType == eRepositoryType.SQLite)
				strSQL = GenerateCountSQLiteStatement (Sources, Parents, Associations, DataLimits);

			return (strSQL);
		}

		///<summary>
		///<para>
		///Returns the Event object in the EventsLogRecord string.
		///</para>
		///</summary>
		public static ILoggerDataItem TryParse_RecordLogString(string sEventLogRecord)
		{
			// A null line or one with fewer than six columns throws inside the try and yields
			// null; a line with six or seven columns yields null without an exception.
			ILoggerDataItem instDataItem = null;
			
			try
			{
				// Layout read here: column 0 source UID, 1 parent UID, 3 reference-frame UID, 5
				// association UID, 7 the round-trip time, then type and message; columns 2, 4 and
				// 6 are not read.
				string[] Columns = sEventLogRecord.Split(new char[]{','});

				DataObjectUID sourceUID = null; DataObjectUID parentUID = null; ReferenceFrameUID refFrameUID = null; AssociationUID assocUID = null;

				long nUidValue = 0;
				// A literal "0" marks an absent UID and leaves it null; any other text is decoded
				// from base-64 into a 64-bit value before the UID is built.
				if(!Columns[0].Equals("0"))
				{
					BaseUID.TryParse_Base64StringToInt64(Columns[0], ref nUidValue);
					sourceUID = new DataObjectUID(nUidValue);
				}
				nUidValue = 0;
				if(!Columns[1].Equals("0"))
				{
					BaseUID.TryParse_Base64StringToInt64(Columns[1], ref nUidValue);
					parentUID = new DataObjectUID(nUidValue);
				}
				nUidValue = 0;
				if(!Columns[3].Equals("0"))
				{
					BaseUID.TryParse_Base64StringToInt64(Columns[3], ref nUidValue);
					refFrameUID = new ReferenceFrameUID(nUidValue);
				}
				nUidValue = 0;
				if(!Columns[5].Equals("0"))
				{
					BaseUID.TryParse_Base64StringToInt64(Columns[5], ref nUidValue);
					assocUID = new AssociationUID(nUidValue);
				}

				//If these columns are missing, this record is from a previous
				//release and cannot be parsed.
				if(Columns.Length >= 8)
				{
					//No need to check as we are confident that we are writing this
					//data format.
					CommonTime LodgementTime = CommonTime.MinValue;
					// The "o" round-trip format with RoundtripKind keeps the UTC or local kind
					// written in the text, and the invariant culture keeps parsing independent of
					// machine settings.
					CommonTime.TryParseExact(Columns[7], "o", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.NoCurrentDateDefault | DateTimeStyles.RoundtripKind, out LodgementTime);

					int nTypeIdx = 7;
					int nMsgIdx = 8;
					// Ten or more columns shift type and message one place to the right: with 10
					// columns the type is column 8 and the message column 9, while 8 or 9 columns
					// read the type from column 7.
					if(Columns.Length > 9)
					{
						nTypeIdx++;
						nMsgIdx++;
					}

					// Case-insensitive lookup; a name matching no member falls back to
					// SystemInformation.
					eEventType Type = EventTypeFromString(Columns[nTypeIdx]);

					// A message that itself held commas was split over several trailing columns,
					// and the join puts them back with commas. With exactly one trailing column
					// it is used as is; with 8 columns the message index is past the end and the
					// message is empty.
					string strMsg = string.Join(",", Columns.Skip(nMsgIdx));

					// The line holds no instrument time, so InstrumentTime.MinValue is stored in
					// the event and the parsed column 7 time becomes the item's second argument.
					instDataItem = new LoggerDataItem(new Event(sourceUID, parentUID, refFrameUID, assocUID, 
						                                             InstrumentTime.MinValue, Type, strMsg), LodgementTime);
				}
			}
			//NOTE: If we fail to parse the string, we will return a null.
			//      This is fine because the caller will treat this as an invalid record.
			catch(Exception e)
			{
				// Any parse failure is logged and the method returns null instead of throwing.
				WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when parsing event record.", 51493);
			}

			return(instDataItem);
		}

		private static eEventType NewEventTypeFromString(string strEvent)
		{
			// Exact, case-sensitive match on six names; any other text, including different casing
			// or a number, returns SystemInformation without logging, unlike EventTypeFromString.
			eEventType eType = eEventType.information;
			if (strEvent == "SystemInformation")
				eType = eEventType.information;
			else if (strEvent == "SystemWarning")
				eType = eEventType.warning;
			else if (strEvent == "UserTransaction")
				eType = eEventType.transaction;
			else if (strEvent == "SystemAlarm")
				eType = eEventType.Error;
			else if (strEvent == "DebugTrace")
				eType = eEventType.Debug;
			else if (strEvent == "AcousticInformation")
				eType = eEventType.acoustic;

			return eType;
		}

		/// <summary>
		/// Parses the same line layout as TryParse_RecordLogString but keeps only time, type and
		/// message, leaves all UIDs null, and returns an item only when it passes dataLimits.
		/// </summary>
		public static ILoggerDataItem TryParse_PartialRecordLogString(string sEventLogRecord, IReadDataLimits dataLimits)
		{
			ILoggerDataItem instDataItem = null;

			try
			{
				string[] Columns = sEventLogRecord.Split(new char[] { ',' });
				if (Columns.Length >= 8)
				{
					CommonTime sourceTimestamp = CommonTime.MinValue;
					// Column 7 is taken as the source time and becomes the item's second
					// constructor argument.
					CommonTime.TryParseExact(Columns[7], "o", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.NoCurrentDateDefault | DateTimeStyles.RoundtripKind, out sourceTimestamp);

					int nTypeIdx = 7;
					int nMsgIdx = 8;
					if (Columns.Length > 9)
					{
						nTypeIdx++;
						nMsgIdx++;
					}

					eEventType eType = NewEventTypeFromString(Columns[nTypeIdx]);

					// Rebuilds the message with the same rule as TryParse_RecordLogString.
					string strMsg = string.Join(",", Columns.Skip(nMsgIdx));

					bool result = false;
					// A record passes only if its type is in dataLimits.EventTypes and, when Like
					// is non-empty, its message contains Like ignoring case, since both sides are
					// upper-cased before Contains. For example, Like "pump" keeps "Pump STOPPED"
					// but drops "Valve open".
					if (dataLimits.EventTypes.Contains(eType))
					{
						string like = dataLimits.Like.ToUpper();
						if (dataLimits.Like.Length > 0)
						{
							if (strMsg.ToUpper().Contains(like))
							{
								result = true;
							}
						}
						else
						{
							result = true;
						}
					}

					// Rejected records and parse failures both return null.
					if (result)
					{
						instDataItem = new LoggerDataItem(new Event(null, null, null, null,
							InstrumentTime.MinValue, eType, strMsg), sourceTimestamp);
					}
				}
			}
			//NOTE: If we fail to parse the string, we will return a null.
			//      This is fine because the caller will treat this as an invalid record.
			catch (Exception e)
			{
				WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when parsing event record.", 51493);
			}

			return (instDataItem);
		}

		///<summary>
		///<para>
		///Makes us of the event type needed for AscentML client which links
		///to sonapi to read the Nlog.
		///</para>
		///</summary>
		public static eEventType EventTypeFromString(string Str)
		{
			//NOTE: 
			//		DO NOT USE SWITCH HERE - the case sensitivity of the statement fails
			//		when switching between resolution versions which are case insensitive.

			eEventType eType = eEventType.information;

			// Enum.Parse with ignoreCase true accepts any casing of a member name and also a
			// numeric string; text matching neither throws, which is logged and leaves the
			// SystemInformation default.
			try
			{
				//If this type of event is not found, the generic SystemInformation type will be returned.
				eType = (eEventType)Enum.Parse(typeof(eEventType), Str, true);
			}
			catch(Exception e)
			{
				WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when getting event type from string.", 51494);
			}

			return(eType);
		}

		private string GetSelectedEventTypes(IReadDataLimits DataLimits)
		{
			string strSelection = "";

			try
			{
				//Has an event type selection been made ?
				if ((DataLimits != null) && (DataLimits.EventTypes != null) && (DataLimits.EventTypes.Count > 0))
				{
					for (int i = 0; i < DataLimits.EventTypes.Count; i++)
					{
						eEventType et = DataLimits.EventTypes[i];
						int nEventTypeAsInt = (int)et;

						// Types are compared by integer value written as a quoted literal. For two
						// types with values 1 and 4 the loop gives "(Type = '1') OR (Type = '4')
						// ", and the trailing space lets the next fragment follow directly.
						if (i == 0)
							strSelection = string.Format("(Type = '{0}') ", nEventTypeAsInt.ToString());
						else
							strSelection = string.Format("{0}OR (Type = '{1}') ", strSelection, nEventTypeAsInt.ToString());
					}
				}
			}
			catch(Exception e)
			{
				// On failure the fragment is emptied, so the query carries no type filter rather
				// than a partial one.
				WindowsEvent.Log(e, "[LOG]:[EvL] Unexpected exception thrown when calling EventLogs GetSelectedEventTypes.", 51780);
				strSelection = "";
			}

			return(strSelection);
		}

		private string GetSelectedLIKE(IReadDataLimits DataLimits)
		{
			string strSelection = "";

			try
			{
				// Single quotes are doubled so the text stays inside the SQL literal: Like "can't"
				// becomes "(Message LIKE '%can''t%') ", matching the text anywhere in the message.
				// A null DataLimits throws into the catch and yields an empty fragment.
				if(!string.IsNullOrEmpty(DataLimits.Like))
				{
					strSelection = string.Format("(Message LIKE '%{0}%') ", DataLimits.Like.Replace("'", "''"));
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e, "[LOG]:[EvL] Unexpected exception thrown when calling EventLogs GetSelectedLIKE.", 51780);
				strSelection = "";
			}

			return (strSelection);
		}

		private string GetSelectedTSQLWhereNotIn(IReadDataLimits DataLimits, string sWhere, string sOrderBy)
		{
			string strSql = " ";

			try
			{
				// When Index is above zero, rows are excluded whose RecordUID is among the first
				// Index rows of the same filtered, ordered query. With Index 200 and a WHERE
				// present this gives " AND RecordUID NOT IN (SELECT TOP 200 RecordUID FROM Events
				// WHERE ... ORDER BY ...) ", so the outer result starts at row 201; zero or less
				// returns a single space.
				if(DataLimits.Index > 0)
				{
					string and = "WHERE ";
					// AND joins the exclusion onto an existing WHERE, because the caller appends
					// this fragment straight after sWhere.
					if(!string.IsNullOrWhiteSpace(sWhere))
						and = "AND ";
						
					strSql = string.Format(" {0} RecordUID NOT IN (SELECT TOP {1} RecordUID FROM Events {2} {3}) ", and, DataLimits.Index, sWhere, sOrderBy);
				}
			}
			catch(Exception e)
			{
				WindowsEvent.Log(e, "[LOG]:[EvL] Unexpected exception thrown when calling EventLogs GetSelectedsWhereNotIn.", 51780);
				strSql = " ";
			}

			return(strSql);
		}

		private string GetSelectedSQLiteWhereNotIn(IReadDataLimits DataLimits, string sWhere, string sOrderBy)
		{
			string strSql = " ";

			try
			{
				if(DataLimits.Index > 0)
				{
					string and = "WHERE ";
					if(!string.IsNullOrWhiteSpace(sWhere))
						and = "AND ";
						
					// The subquery limits itself with LIMIT after its ORDER BY in place of TOP;
					// the placeholder numbering puts Index last in the text although it is
					// argument 1.
					strSql = string.Format(" {0} RecordUID NOT IN (SELECT RecordUID FROM Events {2} {3} LIMIT {1}) ", and, DataLimits.Index, sWhere, sOrderBy);
				}
			}
			catch(Exception e)
			{
				WindowsEvent.Log(e, "[LOG]:[EvL] Unexpected exception thrown when calling EventLogs GetSelectedsWhereNotIn.", 51780);
				strSql = " ";
			}

			return(strSql);
		}

		/// <summary>
		/// Runs sSQL against SQL Server and converts each row into an Event, reporting full batches
		/// through RxDataHandler; RetrievedData is passed by ref so one list can carry rows across
		/// successive repositories of one request.
		/// </summary>
		private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
		{
			int nTotalRecordsPassedToSubscriber = 0;

			// Items already in the list from an earlier repository are not counted as passed by
			// this call. With 30 carried-in items and a buffer of 100, the first batch fires after
			// 70 rows and adds 70 to the total.
			int nNumDataItemsBeforeRead = 0;
			if(RetrievedData != null)
				nNumDataItemsBeforeRead = RetrievedData.Count;
			
			try
			{
				// Assigns the inherited Connection, which the using block disposes when the read
				// ends or fails.
				using (Connection = new System.Data.SqlClient.SqlConnection(ConnectionString))
				{
					Command = new System.Data.SqlClient.SqlCommand();
					if((Connection != null) && (Command != null))
					{
						Command.Connection = Connection;
						Command.CommandType = CommandType.Text;
						Command.CommandText = sSQL;
						// The SqlCommand timeout is in seconds, so a query running longer than a
						// minute fails into the outer catch.
						Command.CommandTimeout = 60;

						// Tells the subscriber that every batch from this read holds only Event
						// items.
						List<DataItemType> DataItemsToExtract = new List<DataItemType>();
						DataItemsToExtract.Add(DataItemType.Event);

						Connection.Open();
						Reader = Command.ExecuteReader();
						// With no rows the list is left as passed in, possibly null, and only the
						// end-of-read handling below runs.
						if (Reader.HasRows)
						{
							if (RetrievedData == null)
								RetrievedData = new List<ILoggerDataItem>();

							// Built once per read and passed to every extract call together with
							// bReducedSet.
							Dictionary<string, string> ColumnInfoForSelectedData = GetRetrievedDataColumnInfo();

							//DataItem here contains the everything that we will send to the client
							//From that we create a LoggerDataItem which contains everything we know
							//about the data in the database.
							DataItem instDataItem = new DataItem();

							//Reference frames are ignored for all DataItem types except for Obs type.
							//Here this will always be zero
							CommonTime ReferenceFrameTimeStamp = CommonTime.MinValue;

							//Cycle through the entire result set and extract all the data.
							while (Reader.Read())
							{
								//NOTE: This method sets the InstrumenttimeStamp using DateTime or DateTime2 for .NET 4.5 most important to set the TimeOffset correctly
								// a) return DateTime -> let the server DateTime treated as local time and convert to UTC
								// b) return DateTime2 -> the server DateTime treated as UTC most important to set the TimeOffset correctly
								ExtractRecordsDataItem(instDataItem, bReducedSet, ColumnInfoForSelectedData, out ReferenceFrameTimeStamp);

								try
								{
									// A failure reading Type or Message, or building the event,
									// skips only this row; it is not added and the loop goes on.
									byte EventType = ExtractRecordsDataValue("Type", (byte)0, bReducedSet, ColumnInfoForSelectedData);
									string EventMessage = ExtractRecordsDataValue("Message", string.Empty, bReducedSet, ColumnInfoForSelectedData);

									EventUID eUid = null;
									// The event UID comes from the row's ObsUID when present;
									// otherwise a new EventUID is made with its parameterless
									// constructor.
									if(instDataItem.ObsUID != null) //new need for schema 1.3.0 no EventUIDs in NLog anymore
									{
										eUid = new EventUID(instDataItem.ObsUID.Value);
									}
									else
									{
										eUid = new EventUID();
									}

									// The row's own time stamp goes into the event, while
									// ReferenceFrameTimeStamp, filled by ExtractRecordsDataItem
									// for this row, goes to the LoggerDataItem.
									LoggerDataItem item = new LoggerDataItem(new Event(eUid, instDataItem.SourceUID, instDataItem.ParentUID, instDataItem.AssocUID,
																											instDataItem.TimeStamp, (eEventType)EventType, EventMessage), ReferenceFrameTimeStamp);

									RetrievedData.Add(item);
								}
								//NOTE: If we fail to extract the data we will continue and
								//      any records so far extracted will be sent to regardless.
								catch(Exception e)
								{
									WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when extracting obs data.", 51489);
								}

								//If we have hit the buffer read size then we will pass those records on,
								//(but only if we are in buffered mode).
								if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
								{
									//Send the current batch off to the client, and then clear RetrievedData
									RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemsToExtract, false, ConnectionString));

									//Update the total number of records that we have passed on to the 
									//subscriber, then create a new RetrievedData object ready for the next buffer.
									nTotalRecordsPassedToSubscriber += (RetrievedData.Count - nNumDataItemsBeforeRead);
									
									// A fresh list is returned through the ref parameter, so the
									// batch already fired is not touched by later rows. Because
									// the check is for equality and the list is replaced each
									// time, every fired batch holds exactly nBufferSize items.
									RetrievedData = new List<ILoggerDataItem>();

									//Once the first iteration is passed to the client the number of records
									//before read is no longer relevant.  Therefore, we will reset this counter
									//to zero.
									nNumDataItemsBeforeRead = 0;
								}
							}
						}

						Reader.Close();

						//Now that all data has been received for this specific DB,
						//pass on the remainder of the buffer to the subscriber and mark this
						//DB as having been completed if this is the last DB that we will read
						//for this particular DataItemType.
						if (RxDataHandler != null)
						{
							// Only the last repository fires its remainder with the completed flag
							// set to true; earlier repositories leave the remainder in the ref
							// list, so the next repository's read keeps filling the same batch.
							if (bLastRepository)
							{
								// After this fire the ref list is set to null, so the counting
								// step below runs only for repositories that are not last, where
								// it adds the rows this read left in the list.
								RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemsToExtract, true, ConnectionString));

								//Explicitly set to null as this will have been garbage collected.
								//We want to avoid the case where a user makes consecutive backwards 
								//bursts with no interleaving DB selecting backwards bursts - the only real 
								//way of doing this is to nullify the passed in object, as we are not guaranteed
								//that the GC will have collected it yet.
								RetrievedData = null;
							}
							
							//Don't count the data twice if we have already notified the client
							//and we now realise that this is the last repository to read from.
							if (RetrievedData != null)
								nTotalRecordsPassedToSubscriber += (RetrievedData.Count - nNumDataItemsBeforeRead);
						}
					}
					Connection.Close();
				}
			}
			catch(Exception e)
			{
				// Any failure opening, executing or reading is logged and the total counted so far
				// is returned; batches already fired stay with the subscriber.
				WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when reading data.", 51490);
			}

			return(nTotalRecordsPassedToSubscriber);
		}

		/// <summary>
		/// Builds the full T-SQL select in this order: SET NOCOUNT ON, which stops row-count
		/// messages, then SELECT with any TOP clause, the columns, FROM Events, WHERE, the NOT IN
		/// paging fragment and ORDER BY.
		/// </summary>
		private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeRecordCount)
		{
			string strSQL = "";

			try
			{
				// Fragments are collected in a fixed order (date, event types, sources, parents,
				// associations, decimation, text), and AddWhereClauseToList and
				// GetWhereClauseFromList combine them into one WHERE.
				List<string> ValidWheres = new List<string>();

				//Set the decimation method.
				string sSATop = GetTopN(DataLimits);

				//Numbers of records
				string NumRecords = "SET NOCOUNT ON ";

				//Single Platform or Null = all
				string SelectedColumns = GetSelectedColumnsSQL(DataLimits);
				// The TOP clause from GetTopN precedes the column list, as T-SQL requires.
				string SelectFrom = "SELECT " + sSATop + SelectedColumns;

				//Table to search on
				string FromTableName = "FROM Events ";

				string dateWhere = GenerateTSQLWhereDateClause(DataLimits, "", false);
				AddWhereClauseToList(ref ValidWheres, dateWhere);

				//NOTE: Because we can only have a max of three parameters
				//      in our WHERE to query the sources table, then the 
				//      page size will be decreased when that scenario arises.
				//      This has been done for performance reasons and we really
				//      should not allow more than 3 parameters in any WHERE
				//      comparison.

				string evntWhere = GetSelectedEventTypes(DataLimits);
				AddWhereClauseToList(ref ValidWheres, evntWhere);

				string srcWhere = GetSelectedSources(Sources, "");
				AddWhereClauseToList(ref ValidWheres, srcWhere);

				string parWhere = GetSelectedParents(Parents);
				AddWhereClauseToList(ref ValidWheres, parWhere);

				string assocWhere = GetSelectedAssociations(Associations);
				AddWhereClauseToList(ref ValidWheres, assocWhere);

				//Set the decimation method.
				string sModulo = GetDecimation(DataLimits, CumulativeRecordCount);
				// CumulativeRecordCount reaches only the decimation helper; no other fragment uses
				// it.
				AddWhereClauseToList(ref ValidWheres, sModulo);
				
				string sLike = GetSelectedLIKE(DataLimits);
				AddWhereClauseToList(ref ValidWheres, sLike);
	
				//Only add the WHERE if it serves a purpose.
				string sWhere = GetWhereClauseFromList(ValidWheres);

				//ORDER BY
				string sOrder = GetOrderBySQL(DataLimits, "");

				// The paging fragment reuses the finished WHERE and ORDER BY, so the excluded
				// RecordUIDs are exactly the first Index rows of this same query.
				string sWhereNotIn = GetSelectedTSQLWhereNotIn(DataLimits, sWhere, sOrder);

				//Generate the SQL
				strSQL = NumRecords + SelectFrom + FromTableName + sWhere + sWhereNotIn + sOrder;
			}
			catch(Exception e)
			{
				// Any failure is logged and the empty string is returned.
				WindowsEvent.Log(e);
			}


			return (strSQL);
		}

		private string GenerateCountTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
		{
			//NOTE: We ignore the DataLimits.Index parameter here, because this is purely
			//      a count of the number of elements in the DB which match the specifed criteria.
			string strSQL = string.Empty;
			
			try
			{
                // Unlike the select, this adds only non-empty fragments directly and leaves out
                // TOP, decimation and ORDER BY, so the count covers every matching row.
                List<string> ValidWheres = new List<string>();

                //Numbers of records
                string NumRecords = "SET NOCOUNT ON ";

                //Single Platform or Null = all
                string SelectFrom = "SELECT COUNT(RecordUID) ";

				//Table to search on
				string FromTableName = "FROM Events ";

				string dateWhere = GenerateTSQLWhereDateClause(DataLimits, "", false);
                string evntWhere = GetSelectedEventTypes(DataLimits);
                string srcWhere = GetSelectedSources(Sources, "");
                string parWhere = GetSelectedParents(Parents);
                string assocWhere = GetSelectedAssociations(Associations);

                string sLike = GetSelectedLIKE(DataLimits);
                        
                if (!string.IsNullOrEmpty(dateWhere)) ValidWheres.Add(dateWhere);
                if (!string.IsNullOrEmpty(evntWhere)) ValidWheres.Add(evntWhere);
				if (!string.IsNullOrEmpty(srcWhere)) ValidWheres.Add(srcWhere);
                if (!string.IsNullOrEmpty(parWhere)) ValidWheres.Add(parWhere);
                if (!string.IsNullOrEmpty(assocWhere)) ValidWheres.Add(assocWhere);
                if (!string.IsNullOrEmpty(sLike)) ValidWheres.Add(sLike);
	
				//Only add the WHERE if it serves a purpose.
				string sWhere = GetWhereClauseFromList(ValidWheres);

				//Generate the SQL
				strSQL = NumRecords + SelectFrom + FromTableName + sWhere;
			}
			catch(Exception e)
			{
				WindowsEvent.Log(e);
			}

			return (strSQL);
		}
		
		/// <summary>
		/// Inserts every Event in the bucket with one reused parameterized INSERT on the connection
		/// and transaction given to the second constructor, and never opens, commits or closes
		/// them. Returns true once every row has executed, false after a SQLiteException, and
		/// rethrows any other exception.
		/// </summary>
		public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
		{
			bool Result = false;

			try
			{
				//Inserting records as quickly as possible.
				int nRecordCnt = bucket.RowCount;
				int nInsertedCnt = 0;

				//Set blocking committing waiting for completion, so that the setting of the flag
				//takes the transaction to completion.
				CommitCompletionEvent = new ManualResetEvent(false);
				// The commit handler and the commit-tracking fields are set before any insert, so
				// they are in place when the caller commits the transaction.
				SQLiteCon.Commit += new SQLiteCommitHandler(Con_Commit);
				m_sCommitCaller = "Events";
				m_nCommitHandled = 0;

				// Opens a database table and prepares a query with parameters
				using (SQLiteCommand sqliteCmd = new SQLiteCommand(SQLiteCon))
				{
					// Parameters are created once and only their values change per row, so the
					// statement text is built a single time for the whole bucket.
					SQLiteParameter obsUIDParam = CreateSQLiteParamWithValues(sqliteCmd, "@ObsUID", DbType.Int64, false);
					SQLiteParameter srcUIDParam = CreateSQLiteParamWithValues(sqliteCmd, "@SourceUID", DbType.Int64, false);
					SQLiteParameter srcUIDTypeParam = CreateSQLiteParamWithValues(sqliteCmd, "@SourceUIDType", DbType.Int64, false);
					SQLiteParameter parentUIDParam = CreateSQLiteParamWithValues(sqliteCmd, "@ParentUID", DbType.Int64, false);
					SQLiteParameter parentUIDTypeParam = CreateSQLiteParamWithValues(sqliteCmd, "@ParentUIDType", DbType.Int64, false);
					SQLiteParameter assocUIDParam = CreateSQLiteParamWithValues(sqliteCmd, "@AssocUID", DbType.Int64, false);
					SQLiteParameter dtsParam = CreateSQLiteParamWithValues(sqliteCmd, "@TimeStamp", DbType.DateTime2, false);
					SQLiteParameter dtsNsParam = CreateSQLiteParamWithValues(sqliteCmd, "@TimeStampNanoSeconds", DbType.Int64, false);
					SQLiteParameter ptpTimeStampNanoSeconds = CreateSQLiteParamWithValues(sqliteCmd, @"@PtpTimeStampNanoSeconds", DbType.Int64, false);
					SQLiteParameter typeParam = CreateSQLiteParamWithValues(sqliteCmd, "@Type", DbType.Int16, false);
					SQLiteParameter msgParam = CreateSQLiteParamWithValues(sqliteCmd, "@Message", DbType.String, false);
			
					//NOTE: 
					//		Tried to use REPLACE INTO here, but the speed is reduced by a factor of around 8.
					//		REPLACE INTO can be used when you do not know if the data has already been inserted
					//		but you want only 1 copy of the data.  REPLACE means overwrite the data on key 
					//		violation.  Normally we should only insert the entire data table at once, so there
					//		is not issue here.

					//Prepare sqlite command for execution (successive inserts and updates)
					sqliteCmd.CommandText = @"INSERT INTO Events (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, Type, Message) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @Type, @Message);";
					// The command joins the caller's transaction, so the inserted rows become
					// permanent only when the caller commits it.
					sqliteCmd.Transaction = SQLiteTrans;
					sqliteCmd.Parameters.Add(obsUIDParam);
					sqliteCmd.Parameters.Add(srcUIDParam);
					sqliteCmd.Parameters.Add(srcUIDTypeParam);
					sqliteCmd.Parameters.Add(parentUIDParam);
					sqliteCmd.Parameters.Add(parentUIDTypeParam);
					sqliteCmd.Parameters.Add(assocUIDParam);
					sqliteCmd.Parameters.Add(dtsParam);
					sqliteCmd.Parameters.Add(dtsNsParam);
					sqliteCmd.Parameters.Add(ptpTimeStampNanoSeconds);
					sqliteCmd.Parameters.Add(typeParam);
					sqliteCmd.Parameters.Add(msgParam);

					//Iterate through list of received object and insert into SQLite DB
					foreach (Event instEvent in bucket.DataBuffer)
					{
						//Otherwise we get duplicate UID key violations, but we must have an ObsUID.
						//As this will default to zero this should never occur.
						obsUIDParam.Value = ExtractUIDValueNoNulls(instEvent.ObsUID);
						// Source and parent UID values may be null, while ObsUID goes through the
						// no-nulls extractor; the source UID type also uses the no-nulls form and
						// the parent UID type the nulls-allowed one.
						srcUIDParam.Value = ExtractUIDValueAllowingNulls(instEvent.SourceUID);
						srcUIDTypeParam.Value = ExtractUIDTypeNoNulls(instEvent.SourceUID);
						parentUIDParam.Value = ExtractUIDValueAllowingNulls(instEvent.ParentUID);
						parentUIDTypeParam.Value = ExtractUIDTypeAllowingNulls(instEvent.ParentUID);
						assocUIDParam.Value = ExtractUIDValueAllowingNulls(instEvent.AssocUID);
						dtsNsParam.Value = instEvent.TimeStamp.Ticks;
						typeParam.Value = instEvent.EventType;
						msgParam.Value = instEvent.Message;

						// ExecuteNonQuery returns the rows affected, 1 for each successful insert,
						// so nInsertedCnt counts events written.
						nInsertedCnt += sqliteCmd.ExecuteNonQuery();
					} //for..each

					Result = true;
				}

				// A mismatch is only warned about: with 500 rows in the bucket and 498 inserted,
				// the warning reads "Inserted 498 Events, when the bucket contained 500" and
				// Result stays true.
				if (nRecordCnt != nInsertedCnt)
				{
					string strWarning = string.Format("Inserted {0} Events, when the bucket contained {1}", nInsertedCnt, nRecordCnt);
					Trace.WriteLine(strWarning);
					WindowsEvent.Log(strWarning, EventLogEntryType.Warning);
				}
			}
			catch (SQLiteException exc)
			{
				// A SQLite error is logged and false is returned; rows inserted before it stay in
				// the caller's transaction.
				WindowsEvent.Log(exc, "[LOG]:[WD] SQLiteException ???", 51342);
			}
			catch (Exception ex)
			{
				// Any other exception, including an item in DataBuffer that is not an Event, is
				// traced and rethrown to the caller.
				Result = false;
				Trace.WriteLine(ex.ToString());
				throw ex;
			}

			return (Result);
		}

		/// <summary>
		/// Runs sSQL against SQLite with the same batching, ref-list sharing and counting as
		/// ReadSQLServerData; only connection handling and time-stamp extraction differ.
		/// </summary>
		private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
		{
			int nTotalRecordsPassedToSubscriber = 0;

			// Carried-in items are left out of this read's total exactly as in ReadSQLServerData.
			int nNumDataItemsBeforeRead = 0;
			if(RetrievedData != null)
				nNumDataItemsBeforeRead = RetrievedData.Count;
			
			try
			{
				//Connect to the database
				using (SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
				{
					SQLiteCmd = SQLiteCon.CreateCommand();
					if((SQLiteCon != null) && (SQLiteCmd != null))
					{
						SQLiteCmd.CommandType = CommandType.Text;
						SQLiteCmd.CommandText = sSQL;

						List<DataItemType> DataItemsToExtract = new List<DataItemType>();
						DataItemsToExtract.Add(DataItemType.Event);

						SQLiteReader = SQLiteCmd.ExecuteReader();
						if (SQLiteReader.HasRows)
						{
							if (RetrievedData == null)
								RetrievedData = new List<ILoggerDataItem>();

							Dictionary<string, string> ColumnInfoForSelectedData = GetRetrievedSQLiteDataColumnInfo();

							//DataItem here contains the everything that we will send to the client
							//From that we create a LoggerDataItem which contains everything we know
							//about the data in the database.
							DataItem instDataItem = new DataItem();

							//Reference frames are ignored for all DataItem types except for Obs type.
							//Here this will always be zero
							CommonTime ReferenceFrameTimeStamp = CommonTime.MinValue;

							//Cycle through the entire result set and extract all the data.
							while (SQLiteReader.Read())
							{
								//NOTE: This method sets the InstrumenttimeStamp using DateTime 
								ExtractSQLiteRecordsDataItem(instDataItem, bReducedSet, ColumnInfoForSelectedData, out ReferenceFrameTimeStamp);

								try
								{
									// Same per-row rules as the SQL Server path: a failing row is
									// skipped, and ObsUID supplies the event UID when present.
									byte EventType = ExtractSQLiteRecordsDataValue("Type", (byte)0, bReducedSet, ColumnInfoForSelectedData);
									string EventMessage = ExtractSQLiteRecordsDataValue("Message", string.Empty, bReducedSet, ColumnInfoForSelectedData);

									EventUID eUid = null;
									if(instDataItem.ObsUID != null) //new need for schema 1.3.0 no EventUIDs in NLog anymore
									{
										eUid = new EventUID(instDataItem.ObsUID.Value);
									}
									else
									{
										eUid = new EventUID();
									}

									Event instEvent = new Event(eUid, instDataItem.SourceUID, instDataItem.ParentUID, instDataItem.AssocUID,
																instDataItem.TimeStamp, (eEventType)EventType, EventMessage);

									RetrievedData.Add(new LoggerDataItem(instEvent, ReferenceFrameTimeStamp));
								}
								//NOTE: If we fail to extract the data we will continue and
								//      any records so far extracted will be sent to regardless.
								catch(Exception e)
								{
									WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when extracting obs data.", 51489);
								}

								//If we have hit the buffer read size then we will pass those records on,
								//(but only if we are in buffered mode).
								if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
								{
									//Send the current batch off to the client, and then clear RetrievedData
									RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemsToExtract, false, ConnectionString));

									//Update the total number of records that we have passed on to the 
									//subscriber, then create a new RetrievedData object ready for the next buffer.
									nTotalRecordsPassedToSubscriber += (RetrievedData.Count - nNumDataItemsBeforeRead);
									
									// The ref list is replaced after each fire, so every fired
									// batch holds exactly nBufferSize items.
									RetrievedData = new List<ILoggerDataItem>();

									//Once the first iteration is passed to the client the number of records
									//before read is no longer relevant.  Therefore, we will reset this counter
									//to zero.
									nNumDataItemsBeforeRead = 0;
								}
							}
						}

						SQLiteReader.Close();

						//Now that all data has been received for this specific DB,
						//pass on the remainder of the buffer to the subscriber and mark this
						//DB as having been completed if this is the last DB that we will read
						//for this particular DataItemType.
						if (RxDataHandler != null)
						{
							// The completed flag is sent only from the last repository; otherwise
							// the remainder stays in the ref list for the next repository's read.
							if (bLastRepository)
							{
								RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, DataItemsToExtract, true, ConnectionString));

								//Explicitly set to null as this will have been garbage collected.
								//We want to avoid the case where a user makes consecutive backwards 
								//bursts with no interleaving DB selecting backwards bursts - the only real 
								//way of doing this is to nullify the passed in object, as we are not guaranteed
								//that the GC will have collected it yet.
								RetrievedData = null;
							}

							//Don't count the data twice if we have already notified the client
							//and we now realise that this is the last repository to read from.
							if (RetrievedData != null)
								nTotalRecordsPassedToSubscriber += (RetrievedData.Count - nNumDataItemsBeforeRead);
						}
					}
				}
			}
			catch(Exception e)
			{
				// Failures are logged and the total counted so far is returned.
				WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when reading data.", 51490);
			}

			return(nTotalRecordsPassedToSubscriber);
		}

		private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeRecordCount)
		{
			string strSQL = "";

			try
			{
                List<string> ValidWheres = new List<string>();

				//Set the decimation method.
				string sLimit = GetLIMIT(DataLimits);

				// GetLIMIT supplies the trailing LIMIT that takes the place of TOP, and no SET
				// NOCOUNT prefix is used.
				string SelectedColumns = GetSelectedColumnsSQL(DataLimits);
				string SelectFrom = "SELECT " + SelectedColumns; ;

				//Table to search on
				string FromTableName = "FROM Events ";

				// Fragments are appended below in the same order as the T-SQL builder, so both
				// back ends filter identically.
				string dateWhere = GenerateSQLiteWhereDateClause(DataLimits, "");

				//NOTE: Because we can only have a max of three parameters
				//      in our WHERE to query the sources table, then the 
				//      page size will be decreased when that scenario arises.
				//      This has been done for performance reasons and we really
				//      should not allow more than 3 parameters in any WHERE
				//      comparison.

				string evntWhere = GetSelectedEventTypes(DataLimits);
				string srcWhere = GetSelectedSources(Sources, "");
				string parWhere = GetSelectedParents(Parents);
				string assocWhere = GetSelectedAssociations(Associations);
				//Set the decimation method.
				string sModulo = GetDecimation(DataLimits, CumulativeRecordCount);
				string sLike = GetSelectedLIKE(DataLimits);

				AddWhereClauseToList(ref ValidWheres, dateWhere);
				AddWhereClauseToList(ref ValidWheres, evntWhere);
				AddWhereClauseToList(ref ValidWheres, srcWhere);
				AddWhereClauseToList(ref ValidWheres, parWhere);
				AddWhereClauseToList(ref ValidWheres, assocWhere);
				AddWhereClauseToList(ref ValidWheres, sModulo);
				AddWhereClauseToList(ref ValidWheres, sLike);
	
				//Only add the WHERE if it serves a purpose.
				string sWhere = GetWhereClauseFromList(ValidWheres);

				string sOrder = GetOrderBySQL(DataLimits, "");

				// Paging drops the first Index rows of this same filtered, ordered query, and the
				// outer LIMIT caps how many follow; Index 200 with a limit of 100 would return
				// rows 201 to 300.
				string sWhereNotIn = GetSelectedSQLiteWhereNotIn(DataLimits, sWhere, sOrder);

				//Generate the SQL
				strSQL = SelectFrom + FromTableName + sWhere + sWhereNotIn + sOrder + sLimit;
			}
			catch(Exception e)
			{
				// Any failure is logged and empty text is returned.
				WindowsEvent.Log(e);
			}

			return (strSQL);
		}

		private string GenerateCountSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
		{
			//NOTE: We ignore the DataLimits.Index parameter here, because this is purely
			//      a count of the number of elements in the DB which match the specifed criteria.
			string strSQL = string.Empty;

			try
			{
                // Same filters as GenerateSQLiteStatement without decimation, ORDER BY and LIMIT,
                // so the count covers every matching row.
                List<string> ValidWheres = new List<string>();

                //Numbers of records
                string SelectFrom = "SELECT COUNT(RecordUID) ";

				//Table to search on
				string FromTableName = "FROM Events ";

                string dateWhere = GenerateSQLiteWhereDateClause(DataLimits, "");
                string evntWhere = GetSelectedEventTypes(DataLimits);
                string srcWhere = GetSelectedSources(Sources, "");
                string parWhere = GetSelectedParents(Parents);
                string assocWhere = GetSelectedAssociations(Associations);
                string sLike = GetSelectedLIKE(DataLimits);

                AddWhereClauseToList(ref ValidWheres, dateWhere);
                AddWhereClauseToList(ref ValidWheres, evntWhere);
				AddWhereClauseToList(ref ValidWheres, srcWhere);
				AddWhereClauseToList(ref ValidWheres, parWhere);
				AddWhereClauseToList(ref ValidWheres, assocWhere);
				AddWhereClauseToList(ref ValidWheres, sLike);
	
				//Only add the WHERE if it serves a purpose.
				string sWhere = GetWhereClauseFromList(ValidWheres);

				//Generate the SQL
				strSQL = SelectFrom + FromTableName + sWhere;
			}
			catch(Exception e)
			{
				WindowsEvent.Log(e);
			}

			return (strSQL);
		}
	}
}
