/*
 * Stores and reads calibration event records, choosing SQL Server or SQLite code by
 * RepositoryType. A read takes two steps: a GenerateSQLStatement overload builds the query text
 * from type, source, parent, association, date and decimation filters, then ReadData runs it and
 * rebuilds each row as a CalibrationEvent wrapped in a LoggerDataItem. In asynchronous mode the
 * rows go to RxDataHandler in batches of the buffer size, and the last repository makes a final
 * call flagged true. Writes go through SQLiteBulkInsert on the connection and transaction given to
 * the second constructor, and TryParse_RecordLogString rebuilds an event from one comma-separated
 * log line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using Ixmebex.Data.Calibration;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
	/// <summary>
	/// Calibration-specific layer over DataItemLog. The TOP/LIMIT, column, UID filter, decimation
	/// and ORDER BY pieces come from inherited members. This class adds the Type filter and the
	/// conversion from row to event.
	/// </summary>
	[Serializable]
	internal class CalibrationEventLog : DataItemLog
	{
		/// <summary>
		/// Read-side constructor. A non-null handler is subscribed to RxDataHandler with a second
		/// argument of 0, and it then receives the batches the readers fire. A null handler is
		/// skipped, so no subscription is made.
		/// </summary>
		public CalibrationEventLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
			: base(repository)
		{
			if (receivedDataHandler != null)
			{
				RxDataHandler.SubscribeTo(receivedDataHandler, 0);
			}
		}

		/// <summary>
		/// Write-side constructor for SQLiteBulkInsert, which runs on SQLiteCon inside SQLiteTrans.
		/// Nothing in this class commits or rolls back, so that is left to whoever supplied the
		/// transaction.
		/// </summary>
		public CalibrationEventLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
			: base(sqliteCon, sqliteTran)
		{ }

		/// <summary>
		/// Returns the number of records the reader counted, or 0 for any repository type other
		/// than SQL or SQLite. RetrievedData is passed by ref because a reader may create it when
		/// it is null and swaps it for a fresh list after each asynchronous batch. The caller's
		/// reference therefore ends up holding only the rows that were not fired.
		/// </summary>
		public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
		{
			int nRecvdRecords = 0;

			try
			{
				switch (RepositoryType)
				{
					case eRepositoryType.SQLServer:
						nRecvdRecords = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository,
							bReducedSet, ref RetrievedData);
						break;

					case eRepositoryType.SQLite:
						nRecvdRecords = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository,
							bReducedSet, ref RetrievedData);
						break;
				}
			}
			catch (Exception ex)
			{
				// Both readers catch their own exceptions, so this catch only sees failures
				// outside them, and the count stays 0.
				WindowsEvent.Log(ex, "[LOG]:[CEL] Unexpected exception thrown when reading data.", 51454);
			}

			return nRecvdRecords;
		}

		/// <summary>
		/// Generates a SQL statement to read some or all records from a log.
		/// </summary>
		/// <param name="Sources">2D array of, UIDs to be read for every data object source</param>
		/// <param name="Parents">2D array of, UIDs to be read for every data parent</param>
		/// <param name="Associations">2D array of, UIDs to be read for every data association</param>
		/// <param name="DataLimits">Overall set of limiting factors</param>
		/// <param name="CumulativeDataCount">Number of records collated from previous repositories</param>
		/// <returns>The sql statement</returns>
		public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
			List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
		{
			// No type filter: delegates to the table-name overload, so every calibration type
			// passes.
			return GenerateSQLStatement("CalibrationEvents", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
		}

		public string GenerateSQLStatement(List<eCalibrationType> CalibEventTypes, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
			List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
		{
			// A null or empty type list gives the same unfiltered statement as the override above.
			// An empty string is returned when building fails or the repository type is neither
			// SQL nor SQLite, so "" means no query was built.
			string sSQL = "";

			try
			{
				switch (RepositoryType)
				{
					case eRepositoryType.SQLServer:
						sSQL = GenerateTSQLStatement(CalibEventTypes, Sources, Parents,
							Associations, DataLimits, CumulativeDataCount);
						break;

					case eRepositoryType.SQLite:
						sSQL = GenerateSQLiteStatement(CalibEventTypes, Sources, Parents,
							Associations, DataLimits, CumulativeDataCount);
						break;
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
				sSQL = "";
			}

			return sSQL;
		}

		/// <summary>
		/// Generates a SQL statement to get the total count of records for a particular stream. This
		/// statement is trimmed down to read only those records that satisfy the passed parameters
		/// </summary>
		public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
			List<AssociationUID> Associations, IReadDataLimits DataLimits)
		{
			// The count never filters by calibration type, so it can be larger than the number of
			// rows a type-filtered read returns.
			return GenerateCountSQLStatement("CalibrationEvents", Sources, Parents, Associations, DataLimits);
		}

		/// <summary>
		/// Returns null on any failure, including null input or too few fields, and logs the
		/// exception. Fields 0, 1, 3 and 5 hold base64 UIDs, where "0" means none; fields 2 and 4
		/// are not read. With 9 or more fields the time comes from field 7, otherwise from field 6.
		/// The type is the last field, except that with exactly 10 fields it is field 8 and field 9
		/// is the event text. Example: 8 fields give time 6 and type 7; 10 fields give time 7, type
		/// 8 and text 9.
		/// </summary>
		public static ILoggerDataItem TryParse_RecordLogString(string sLogRecord)
		{
			ILoggerDataItem ldi = null;

			try
			{
				char[] delimiters = { ',' };
				string[] sValues = sLogRecord.Split(delimiters);
				UID.DataObjectUID sourceUID = null;
				UID.DataObjectUID parentUID = null;
				UID.ReferenceFrameUID refFrameUID = null;
				UID.AssociationUID assocUID = null;
				Int64 i64ID = 0;
				CommonTime cTime = new CommonTime();

				// Source UID.
				if (sValues[0] != "0")
				{
					BaseUID.TryParse_Base64StringToInt64(sValues[0], ref i64ID);
					sourceUID = new DataObjectUID(i64ID);
				}

				// Parent UID.
				i64ID = 0;
				// i64ID is reset to 0 before each field, so a value parsed from an earlier field
				// cannot carry into this UID.
				if (sValues[1] != "0")
				{
					BaseUID.TryParse_Base64StringToInt64(sValues[1], ref i64ID);
					parentUID = new DataObjectUID(i64ID);
				}

				// Reference Frame UID.
				i64ID = 0;
				if (sValues[3] != "0")
				{
					BaseUID.TryParse_Base64StringToInt64(sValues[3], ref i64ID);
					refFrameUID = new ReferenceFrameUID(i64ID);
				}

				// Association UID.
				i64ID = 0;
				if (sValues[5] != "0")
				{
					BaseUID.TryParse_Base64StringToInt64(sValues[5], ref i64ID);
					assocUID = new AssociationUID(i64ID);
				}

				//Use TimeStamp or PTPTimeStamp accordingly, EV log has both
				if (sValues.Length >= 9)
				{
					// "o" is the round-trip ISO 8601 pattern. RoundtripKind keeps the UTC or
					// offset kind written in the text, and NoCurrentDateDefault stops today's date
					// from being filled in for a time-only value.
					CommonTime.TryParseExact(sValues[7], "o",
					  DateTimeFormatInfo.InvariantInfo,
					  DateTimeStyles.NoCurrentDateDefault |
					  DateTimeStyles.RoundtripKind, out cTime);
				}
				else
				{
					CommonTime.TryParseExact(sValues[6], "o",
					  DateTimeFormatInfo.InvariantInfo,
					  DateTimeStyles.NoCurrentDateDefault |
					  DateTimeStyles.RoundtripKind, out cTime);
				}


				// Worked index: 9 fields give iVals 8. Exactly 10 fields step back to 8 because
				// field 9 holds the text. 11 fields give 10, so extra commas move the type to the
				// last field.
				int iVals = sValues.Length - 1;
				if (sValues.Length == 10) iVals--;
				eCalibrationType calType = CalibrationTypeFromString(sValues[iVals]);
				string str = "";
				if (sValues.Length == 10)
				{
					str = sValues[9];
				}

				// The instrument time is always InstrumentTime.MinValue. The parsed log time is
				// attached only to the LoggerDataItem.
				CalibrationEvent calEvent = new CalibrationEvent(sourceUID, parentUID,
					refFrameUID, assocUID, InstrumentTime.MinValue, calType, str);

				if (calEvent != null)
				{
					ldi = new LoggerDataItem(calEvent, cTime);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[CEL] Unexpected exception thrown when parsing data.", 51457);
			}

			return ldi;
		}

		#region Private API

		public static eCalibrationType CalibrationTypeFromString(string Str)
		{
			// Enum.Parse ignores case here, so "none" and "None" both match, and a numeric string
			// is accepted as the underlying value. Null, empty or unknown text is logged and
			// yields None.
			eCalibrationType calType = eCalibrationType.None;

			try
			{
				calType = (eCalibrationType)Enum.Parse(typeof(eCalibrationType), Str, true);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[CEL] Unexpected exception thrown when getting calibration type from event.", 51458);
			}

			return calType;
		}

		/// <summary>
		/// Returns a string containing all the selected calibration event statement syntax for each
		/// supplied calibration event type.
		/// </summary>
		private string GetSelectedCalibrationEventTypes(List<Data.Calibration.eCalibrationType> CalibEventTypes)
		{
			// Builds an OR chain over the types. For types with values 2 and 5 it returns "(Type =
			// '2') OR (Type = '5') ", trailing space included. A null or empty list returns "".
			string sRetStr = "";

			try
			{

				if (CalibEventTypes != null && CalibEventTypes.Count > 0)
				{
					for (int i = 0; i < CalibEventTypes.Count; i++)
					{
						// The cast gives the enum's integer value, so the clause compares the
						// stored numeric Type column, not the enum name.
						int iType = (int)CalibEventTypes[i];

						if (i == 0)
						{
							sRetStr = string.Format("(Type = '{0}') ", iType.ToString());
						}
						else
						{
							sRetStr = string.Format("{0}OR (Type = '{1}') ", sRetStr, iType.ToString());
						}
					}
				}
			}
			catch (Exception ex)
			{
				sRetStr = "";
				WindowsEvent.Log(ex);
			}

			return sRetStr;
		}

		/// <summary>
		/// Generates and returns an TSQL statement to perform a data retrieval request
		/// using the reading limits and filters provided, and which is specific to calibration
		/// event records.
		/// </summary>
		private string GenerateTSQLStatement(List<Data.Calibration.eCalibrationType> CalibEventTypes, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
			List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
		{
			// Builds SET NOCOUNT ON, then SELECT with TOP and the chosen columns, FROM
			// CalibrationEvents, the WHERE clauses in the order date, type, source, parent,
			// association and decimation, and finally ORDER BY. SET NOCOUNT ON stops row-count
			// messages from being sent before the result set. On an exception the error is logged
			// and "" is returned.
			string sSQL = "";

			if (CalibEventTypes != null && CalibEventTypes.Count > 0)
			{
				try
				{
					List<string> WhereClauses = new List<string>();
					string sTopN = GetTopN(DataLimits);
					string sTSQLCountOff = "SET NOCOUNT ON ";
					string sCols = GetSelectedColumnsSQL(DataLimits);
					string sSelectStmt = "SELECT " + sTopN + sCols;
					string sFrom = "FROM CalibrationEvents ";

					// Date/time clause.
					string sWhereDateTimeClause = GenerateTSQLWhereDateClause(DataLimits, "", false);
					AddWhereClauseToList(ref WhereClauses, sWhereDateTimeClause);

					// Calibration event type clause.
					string sWhereCalibTypeClause = GetSelectedCalibrationEventTypes(CalibEventTypes);
					AddWhereClauseToList(ref WhereClauses, sWhereCalibTypeClause);

					// Source clause.
					string sWhereSourceClause = GetSelectedSources(Sources, "");
					AddWhereClauseToList(ref WhereClauses, sWhereSourceClause);

					// Parent clause.
					string sWhereParentClause = GetSelectedParents(Parents);
					AddWhereClauseToList(ref WhereClauses, sWhereParentClause);

					// Association clause.
					string sWhereAssociationClause = GetSelectedAssociations(Associations);
					AddWhereClauseToList(ref WhereClauses, sWhereAssociationClause);

					// Decimation clause ie WHERE (ObsUID%A = 0) AND ((ObsUID_2%B = 0) OR NULL).
					string sDecimationClause = GetDecimation(DataLimits, CumulativeDataCount);
					AddWhereClauseToList(ref WhereClauses, sDecimationClause);

					string sWHERE = GetWhereClauseFromList(WhereClauses);
					string sOrderBy = GetOrderBySQL(DataLimits, "");
					sSQL = sTSQLCountOff + sSelectStmt + sFrom + sWHERE + sOrderBy;
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
			else
			{
				// Read all Calibration events.
				sSQL = GenerateSQLStatement("CalibrationEvents", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
			}

			return sSQL;
		}

		/// <summary>
		/// Opens a new SqlConnection from ConnectionString with a 60-second command timeout.
		/// buffStartCnt records how many items the caller's list already held, so only new rows are
		/// counted. Example with nBufferSize 100, asynchronous mode and 30 items already in the
		/// list: the first batch fires after 70 rows and adds 70. Each fresh list then fires every
		/// 100 rows. The rows left at the end are counted only when RxDataHandler is set.
		/// </summary>
		private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository,
			bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
		{
			int nRecvdRecords = 0;
			int buffStartCnt = 0;

			if (RetrievedData != null)
			{
				buffStartCnt = RetrievedData.Count;
			}

			try
			{
				using (Connection = new SqlConnection(ConnectionString))
				{
					Command = new SqlCommand();
					if (Connection != null && Command != null)
					{
						Command.Connection = Connection;
						Command.CommandType = CommandType.Text;
						Command.CommandText = sSQL;
						Command.CommandTimeout = 60;

						List<DataItemType> ReceivedDataTypes = new List<DataItemType>();
						ReceivedDataTypes.Add(DataItemType.CalibrationEvent);

						Connection.Open();

						Reader = Command.ExecuteReader();
						if (Reader.HasRows)
						{
							if (RetrievedData == null)
							{
								RetrievedData = new List<ILoggerDataItem>();
							}

							//Pre-get column indexes.
							Dictionary<string, string> dicRetrievedDataColumnInfo = GetRetrievedDataColumnInfo();

							//Reusable objects.
							DataItem oRecordDataItem = new DataItem();
							CommonTime cArrivalTime = CommonTime.MinValue;

							// An exception from ExtractRecordsDataItem sits outside the inner try,
							// so it ends the whole read in the outer catch. A failure while
							// building one event only skips that row.
							while (Reader.Read())
							{
								//Got someone to recycle the logger data item used in here?...
								ExtractRecordsDataItem(oRecordDataItem, bReducedSet, dicRetrievedDataColumnInfo, out cArrivalTime);

								try
								{
									short iCalType = ExtractRecordsDataValue("Type", (byte)0, bReducedSet, dicRetrievedDataColumnInfo);

									//Got to do this all the time on the readers, because we get a UID shared object
									//on the calibration event class, which is immutable.
									UID.ObservationUID obsUID = null;
									if (oRecordDataItem.ObsUID != null)
									{
										obsUID = new UID.ObservationUID(oRecordDataItem.ObsUID.Value);
									}
									else
									{
										obsUID = new UID.ObservationUID();
									}

									CalibrationEvent rcvdCal = new CalibrationEvent(obsUID, oRecordDataItem.SourceUID,
										oRecordDataItem.ParentUID, oRecordDataItem.AssocUID, oRecordDataItem.TimeStamp,
										(eCalibrationType)iCalType, "");

									if (rcvdCal != null)
									{
										ILoggerDataItem ldi = new LoggerDataItem(rcvdCal, cArrivalTime);
										RetrievedData.Add(ldi);
									}
								}
								catch (Exception ex)
								{
									WindowsEvent.Log(ex, "[LOG]:[CEL] Unexpected exception thrown when extracting obs data.", 51453);
								}

								// Batching happens only in ASYNCHRONOUS mode with a handler. The
								// check is an equality, so the list fires when it holds exactly
								// nBufferSize items and is then replaced, which leaves the fired
								// list with the handler. In synchronous mode every row stays in
								// RetrievedData.
								if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered &&
									(RetrievedData.Count == nBufferSize))
								{
									RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ReceivedDataTypes, false));
									nRecvdRecords += (RetrievedData.Count - buffStartCnt);
									RetrievedData = new List<ILoggerDataItem>();
									buffStartCnt = 0;
								}
							}
						}

						Reader.Close();

						if (RxDataHandler != null)
						{
							// The final call, flagged true, is made only for the last repository
							// and carries whatever rows remain, possibly none. For any other
							// repository those rows stay in RetrievedData for the caller.
							if (bLastRepository == true)
							{
								// Last repository, so ensure return count is also returned.
								RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ReceivedDataTypes, true));
							}

							if (RetrievedData != null)
							{
								// Adds the rows gained since the start or since the last batch,
								// not counting items the caller already had.
								nRecvdRecords += (RetrievedData.Count - buffStartCnt);
							}
						}
					}

					Connection.Close();
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[CEL] Unexpected exception thrown when reading data.", 51454);
			}

			return nRecvdRecords;
		}

		/// <summary>
		/// Allows fast bulk inserts into a SQLite DB based on records in the specified data table
		/// </summary>
		/// <param name="bucket">Data to be inserted into DB</param>
		/// <returns>True if successful</returns>
		public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
		{
			// One parameterised command is reused for every CalibrationEvent in bucket.DataBuffer.
			// Its parameter values are replaced and ExecuteNonQuery runs once per row, all inside
			// SQLiteTrans. An empty buffer returns true without touching the table. An exception
			// is traced and rethrown, so a failure reaches the caller as an exception rather than
			// as false.
			bool bHaveCompleted = false;

			try
			{
				using (SQLiteCommand cmd = new SQLiteCommand(SQLiteCon))
				{
					SQLiteParameter pObsUID = CreateSQLiteParamWithValues(cmd, "@ObsUID", DbType.Int64);
					SQLiteParameter pSourceUID = CreateSQLiteParamWithValues(cmd, "@SourceUID", DbType.Int64);
					SQLiteParameter pSourceUIDType = CreateSQLiteParamWithValues(cmd, "@SourceUIDType", DbType.Int64);
					SQLiteParameter pParentUID = CreateSQLiteParamWithValues(cmd, "@ParentUID", DbType.Int64);
					SQLiteParameter pParentUIDType = CreateSQLiteParamWithValues(cmd, "@ParentUIDType", DbType.Int64);
					SQLiteParameter pAssocUID = CreateSQLiteParamWithValues(cmd, "@AssocUID", DbType.Int64);
					SQLiteParameter pTimeStamp = CreateSQLiteParamWithValues(cmd, "@TimeStamp", DbType.DateTime2);
					SQLiteParameter pTimeStampNanos = CreateSQLiteParamWithValues(cmd, "@TimeStampNanoSeconds", DbType.Int64);
					SQLiteParameter pPTPTimeStampNanos = CreateSQLiteParamWithValues(cmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
					SQLiteParameter pType = CreateSQLiteParamWithValues(cmd, "@Type", DbType.Int16);

					//Need an insert query
					cmd.CommandText = "INSERT INTO CalibrationEvents (" +
						"ObsUID, SourceUID, SourceUIDType, " +
						"ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, " +
						"PtpTimeStampNanoSeconds, " +
						"Type) " +
						"VALUES (" +
						"@ObsUID, @SourceUID, @SourceUIDType, " +
						"@ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, " +
						"@PtpTimeStampNanoSeconds, " +
						"@Type);";

					//Command attributes and params added
					cmd.Transaction = SQLiteTrans;
					cmd.Parameters.Add(pObsUID);
					cmd.Parameters.Add(pSourceUID);
					cmd.Parameters.Add(pSourceUIDType);
					cmd.Parameters.Add(pParentUID);
					cmd.Parameters.Add(pParentUIDType);
					cmd.Parameters.Add(pAssocUID);
					cmd.Parameters.Add(pTimeStamp);
					cmd.Parameters.Add(pTimeStampNanos);
					cmd.Parameters.Add(pPTPTimeStampNanos);
					cmd.Parameters.Add(pType);

					foreach (CalibrationEvent rcvdCal in bucket.DataBuffer)
					{
						//Each values is updated then the insert occurs
						pObsUID.Value = ExtractUIDValueNoNulls(rcvdCal.ObsUID);
						pSourceUID.Value = ExtractUIDValueAllowingNulls(rcvdCal.SourceUID);
						pSourceUIDType.Value = ExtractUIDTypeNoNulls(rcvdCal.SourceUID);
						pParentUID.Value = ExtractUIDValueAllowingNulls(rcvdCal.ParentUID);
						pParentUIDType.Value = ExtractUIDTypeAllowingNulls(rcvdCal.ParentUID);
						pAssocUID.Value = ExtractUIDValueAllowingNulls(rcvdCal.AssocUID);
						pTimeStampNanos.Value = rcvdCal.TimeStamp.Ticks;
						pType.Value = rcvdCal.CalibrationType;

						// Perform the insert.
						cmd.ExecuteNonQuery();
					}

					bHaveCompleted = true;
				}
			}
			catch (Exception ex)
			{
				bHaveCompleted = false;
				Trace.WriteLine(ex.ToString());
				throw (ex);
			}

			return bHaveCompleted;
		}


		/// <summary>
		/// Generates and returns an SQLite SQL statement to perform a data retrieval request
		/// using the reading limits and filters provided, and which is specific to calibration
		/// event records.
		/// </summary>
		private string GenerateSQLiteStatement(List<Data.Calibration.eCalibrationType> CalibEventTypes, List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents,
			List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
		{
			// Uses the same clause order as the T-SQL builder, without SET NOCOUNT or TOP. The row
			// limit is appended as LIMIT after ORDER BY, where SQLite expects it. The date clause
			// comes from GenerateSQLiteWhereDateClause.
			string sSQL = "";

			if (CalibEventTypes != null && CalibEventTypes.Count > 0)
			{
				try
				{
					List<string> WhereClauses = new List<string>();
					string sLIMIT = GetLIMIT(DataLimits);
					string sCols = GetSelectedColumnsSQL(DataLimits);
					string sSelectStmt = "SELECT " + sCols;
					string sFrom = "FROM CalibrationEvents ";

					// Date/time clause.
					string sWhereDateTimeClause = GenerateSQLiteWhereDateClause(DataLimits, "");
					AddWhereClauseToList(ref WhereClauses, sWhereDateTimeClause);

					// Calibration event type clause.
					string sWhereCalibTypeClause = GetSelectedCalibrationEventTypes(CalibEventTypes);
					AddWhereClauseToList(ref WhereClauses, sWhereCalibTypeClause);

					// Source clause.
					string sWhereSourceClause = GetSelectedSources(Sources, "");
					AddWhereClauseToList(ref WhereClauses, sWhereSourceClause);

					// Parent clause.
					string sWhereParentClause = GetSelectedParents(Parents);
					AddWhereClauseToList(ref WhereClauses, sWhereParentClause);

					// Association clause.
					string sWhereAssociationClause = GetSelectedAssociations(Associations);
					AddWhereClauseToList(ref WhereClauses, sWhereAssociationClause);

					// Decimation clause ie WHERE ((ObsUID%A) = 0) AND ((ObsUID_2%B) = 0).
					string sDecimationClause = GetDecimation(DataLimits, CumulativeDataCount);
					AddWhereClauseToList(ref WhereClauses, sDecimationClause);

					string sWHERE = GetWhereClauseFromList(WhereClauses);
					string sOrderBy = GetOrderBySQL(DataLimits, "");
					sSQL = sSelectStmt + sFrom + sWHERE + sOrderBy + " " + sLIMIT;
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
			else
			{
				// Read all Calibration events.
				sSQL = GenerateSQLStatement("CalibrationEvents", Sources, Parents, Associations, DataLimits, CumulativeDataCount);
			}

			return sSQL;
		}

		/// <summary>
		/// Reads the data location requested over an open connection.
		/// </summary>
		private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository,
			bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
		{
			// SQLite counterpart of ReadSQLServerData. It opens its own read-only connection
			// through GetConnection and assigns it to the SQLiteCon field, which the using block
			// disposes at the end. No command timeout is set. Batching, the handling of failed
			// rows and the counting follow the SQL Server reader.
			int nRecvdRecords = 0;
			int buffStartCnt = 0;

			if (RetrievedData != null)
			{
				buffStartCnt = RetrievedData.Count;
			}

			try
			{
				using (SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fReadOnly))
				{
					SQLiteCmd = SQLiteCon.CreateCommand();
					if (SQLiteCon != null && SQLiteCmd != null)
					{
						SQLiteCmd.CommandType = CommandType.Text;
						SQLiteCmd.CommandText = sSQL;

						List<DataItemType> ReceivedDataTypes = new List<DataItemType>();
						ReceivedDataTypes.Add(DataItemType.CalibrationEvent);

						SQLiteReader = SQLiteCmd.ExecuteReader();
						if (SQLiteReader.HasRows)
						{
							if (RetrievedData == null)
							{
								RetrievedData = new List<ILoggerDataItem>();
							}

							// Pre-get column indexes.
							Dictionary<string, string> dicRetrievedDataColumnInfo = GetRetrievedSQLiteDataColumnInfo();

							//Reusable objects.
							DataItem oRecordDataItem = new DataItem();
							CommonTime cArrivalTime = CommonTime.MinValue;

							// As on SQL Server, a failure in ExtractSQLiteRecordsDataItem ends the
							// whole read, while a failure inside the inner try skips only that
							// row.
							while (SQLiteReader.Read())
							{
								//Got someone to recycle the logger data item used in here?...
								ExtractSQLiteRecordsDataItem(oRecordDataItem, bReducedSet, dicRetrievedDataColumnInfo, out cArrivalTime);

								try
								{
									short iCalType = ExtractSQLiteRecordsDataValue("Type", (byte)0, bReducedSet, dicRetrievedDataColumnInfo);

									//Got to do this all the time on the readers, because we get a UID shared object
									//on the calibration event class, which is immutable.
									UID.ObservationUID obsUID = null;
									if (oRecordDataItem.ObsUID != null)
									{
										obsUID = new UID.ObservationUID(oRecordDataItem.ObsUID.Value);
									}
									else
									{
										obsUID = new UID.ObservationUID();
									}

									CalibrationEvent rcvdCal = new CalibrationEvent(obsUID, oRecordDataItem.SourceUID,
										oRecordDataItem.ParentUID, oRecordDataItem.AssocUID, oRecordDataItem.TimeStamp,
										(eCalibrationType)iCalType, "");

									if (rcvdCal != null)
									{
										// cArrivalTime is the row's record time, from the SQLite
										// extraction.
										ILoggerDataItem ldi = new LoggerDataItem(rcvdCal, cArrivalTime);
										RetrievedData.Add(ldi);
									}
								}
								catch (Exception ex)
								{
									WindowsEvent.Log(ex, "[LOG]:[CEL] Unexpected exception thrown when extracting obs data.", 51453);
								}

								if (RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered &&
									(RetrievedData.Count == nBufferSize))
								{
									RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ReceivedDataTypes, false));
									nRecvdRecords += (RetrievedData.Count - buffStartCnt);
									RetrievedData = new List<ILoggerDataItem>();
									buffStartCnt = 0;
								}
							}
						}

						SQLiteReader.Close();

						if (RxDataHandler != null)
						{
							// The final call is flagged true and is made only for the last
							// repository, as in the SQL Server reader.
							if (bLastRepository == true)
							{
								// Last repository, so ensure return count is also returned.
								RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, ReceivedDataTypes, true));
							}

							if (RetrievedData != null)
							{
								nRecvdRecords += (RetrievedData.Count - buffStartCnt);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[CEL] Unexpected exception thrown when reading data.", 51454);
			}

			return nRecvdRecords;
		}

		#endregion
	}
}
