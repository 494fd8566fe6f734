/*
 * Flushes one in-memory table of buffered rows (the bucket) into the logging database, either
 * through SqlBulkCopy for SQL Server or through a per-table writer inside a transaction for
 * SQLite. On a SQL Server failure the exception message is sorted into timeout, unavailable log
 * file, invalid data or constraint cases. Counters on the bucket decide whether an alarm is raised
 * and the buffer dropped, and a log-file error first re-attaches the repository once and later
 * switches to new ones. Bad-data failures trigger, at most every 20 minutes, a row-by-row rewrite
 * that keeps the good rows and reports each bad one. m_UpdateDatabaseEvent is held reset while the
 * database is being repaired or rewritten.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Diagnostics;
using System.Text;
using System.Threading;

using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
	#region WriteData

	public partial class WriteData : EverlastingMarshalByRefObject, IWriteData, IWriteDataConfig
	{
		#region Bulk Up-date Functions

		/// <summary>
		/// Uses the SQLBulkCopy object to perform an insert of a batch of rows previously
		/// built up in the pipe.
		/// The Pipe contains a series of observation data records built up in
		/// memory.
		/// </summary>
		///
		/// <returns>
		/// True if the insert worked. False if the insert failed.
		/// </returns>
		/// 
		/// <remarks>
		/// <para>
		/// The SQLBulkCopy object throws an exception if one or more
		/// records is bad. In this case, we revert to row by row writes.
		/// </para>
		/// </remarks>
		private bool BulkInsertData(ApplicationDataTable bucket, StateChangeEventHandler BulkInsertSCEventHdlr = null)
		{
			// Stays false on every failure path; it becomes true only after WriteToServer and
			// Empty have both returned.
			bool rc = false;
			SqlConnection con = null;
			SqlBulkCopy bc = null;
			// Appended to every log message so those entries show whether a state-change handler
			// was attached to the connection.
			string desc = "";




			// Catches failures from creating or disposing the connection itself, which the inner
			// handlers do not cover.
			try
			{
				using (con = new SqlConnection(this.m_ConnectionString))
				{
					try
					{
						if (con != null)
						{
							if (BulkInsertSCEventHdlr != null)
							{
								// Attached before Open, so the handler also sees the connection
								// open and later close.
								con.StateChange += BulkInsertSCEventHdlr;
								desc = "with Notification ";
							}
							// Use SQLBulkCopy.WriteToServer() to do the insert 
							//
							bc = new SqlBulkCopy(con);
							if (bc != null)
							{
								try
								{
									// A failure here goes to the catch that treats it as a
									// connection problem, not as bad data.
									con.Open();
									if (this.m_ConnectionAlarm != null)
									{
										// A successful Open is taken as proof the connection works
										// again, so any earlier connection alarm is cleared.
										ClearConnectionAlarm();
									}
									try
									{
										string text = string.Format("[LOG]:Bulk Update of {0}.",
											bucket.TableName);
										// The copy and the Empty run under one hold of the
										// bucket's write lock, and the lock is released as soon as
										// either throws.
										using (bucket.Lock.EnterWrite(33000))
										{
											bc.DestinationTableName = bucket.TableName;
											// One batch for the whole bucket; for SqlBulkCopy a
											// BatchSize of 0, as with an empty bucket, also means
											// a single batch.
											bc.BatchSize = bucket.RowCount;
											bc.WriteToServer(bucket.DataTableBuffer);
											// Reached only when WriteToServer returns, so on an
											// exception the rows are still in the buffer for the
											// handling below.
											bucket.Empty();
										}
										ClearBulkUpdateAlarms(bucket);
										rc = true;
									}
									catch (Exception ex)
									{
										bool bRaisedAlarm = false;

										WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when performing a bulk insert " + desc + "(1).", 51342);
										try
										{
											// Cases are chosen by substring matching on the
											// message text, so one exception can set several
											// flags, for example both invalid data and constraint.
											bool bTimedOut = ex.Message.Contains("Timeout expired");
											bool bLogFileError = (ex.Message.Contains("The log for database '") &&
																ex.Message.Contains("' is not available. Check the event log for related error messages. " +
																	"Resolve any errors and restart the database."));
											bool bInvalidSQLData = ex.Message.Contains("invalid data");
											bool bConstraintSQLData = ex.Message.Contains("constraint");
											bool bRaise = true;

											// Drops every pooled SqlClient connection so that the
											// next attempt opens a fresh one instead of reusing a
											// broken one.
											SqlConnection.ClearAllPools();
											if (bTimedOut)
											{
												// Timeouts stay silent while the count is within the
												// allowed limit. If the limit is 3, failures one to
												// three raise nothing and keep the rows, and the
												// fourth raises the alarm and empties the bucket.
												// The count is not reset anywhere in this method.
												bucket.UpdateTimeOutCount++;
												if (bucket.UpdateTimeOutCount <= WriteData.m_nAllowedMissedUpdateTimeOutCount)
												{
													bRaise = false;
												}
											}

											// Shares UpdateTimeOutCount with timeouts, so a
											// message matching both cases adds two to the count in
											// one failure.
											if (bLogFileError)
											{
												bucket.UpdateTimeOutCount++;
												if (bucket.UpdateTimeOutCount <= WriteData.m_nAllowedMissedUpdateTimeOutCount)
												{
													bRaise = false;
												}

												RepositoryAdmin repAdmin = new RepositoryAdmin(RepositoryType);
												// Only the first log-file error with a known
												// repository tries a re-attach. Once the flag is
												// set, or if there is no repository, later errors
												// fall to the branch that creates a new repository.
												if ((repAdmin != null) && (this.m_Repository != null) && (!m_bAttemptedDatabaseReAttach))
												{
													m_bAttemptedDatabaseReAttach = true;
													// The event stays reset while the repository is
													// re-attached and is set again once the result has
													// been logged.
													m_UpdateDatabaseEvent.Reset();
													string logMsg = String.Empty;
													if (repAdmin.ReAttachRepository(m_Repository))
													{
														logMsg = string.Format("[LOG]:[WD] Successfully re-attached repository {0} after suspect attached ldf file was experienced.",
																m_Repository.Name);
													}
													else
													{
														logMsg = string.Format("[LOG]:[WD] Unsuccessfully re-attached repository {0} after suspect attached ldf file was experienced.",
																m_Repository.Name);
													}

													WindowsEvent.Log(logMsg, EventLogEntryType.Information);
													m_UpdateDatabaseEvent.Set();
												}
												else if (m_nRepeatDatabaseCreationCount < m_nAllowedRepeatDatabaseCreationCount)
												{
													m_nRepeatDatabaseCreationCount++;
													m_UpdateDatabaseEvent.Reset();
													m_iLogger.LoggerAdminInterface.CreateAndSwitchToNewRepository();
													m_UpdateDatabaseEvent.Set();
												}
											}

											if (bInvalidSQLData || bConstraintSQLData)
											{
												// Compare returns 1 only when the elapsed time is
												// strictly longer than 20 minutes. A failure 25
												// minutes after the last logged one runs the
												// row-by-row retry, while one after 10 minutes only
												// raises the alarm.
												TimeSpan tdiff = (PCInstrumentTime.Now - bucket.LastLoggedBatchUpdateFailure);
												// wait at least 20 minutes before retrying the batch update.
												TimeSpan tdiff2 = new TimeSpan(0, 20, 0);
												if (TimeSpan.Compare(tdiff, tdiff2) == 1)
												{
													m_UpdateDatabaseEvent.Reset();
													// This is a bit of a fudge as it relies on the functions above to get to
													// here via an exception
													//

													// SQL has raised an exception because there is bad data in the bucket.
													// So attempt to write the bad data to the database one record at a time implementing
													// mechanims to log the individual bad records and write the good ones. 
													//
													string strTableName = bucket.TableName;
													// Taken before the retry so the message reports the
													// size of the batch attempted. With 100 rows and 3
													// rejected, it logs 97 records and 3 failed updates.
													int rowCount = bucket.RowCount;
													int bupdatesWithErrors = BulkInsertDataWithErrors(bucket);
													string logMsg = string.Format("[LOG]:[WD] BulkInsertDataWithErrors() successfully logged {0} records, with {1} failed updates to table {2} in repository {3}.",
														rowCount - bupdatesWithErrors, bupdatesWithErrors, strTableName, (m_Repository != null) ? m_Repository.Name : "unknown");
													WindowsEvent.Log(logMsg, EventLogEntryType.Warning);
													if (m_AlarmEventMgrs != null)
													{
														//raise an event so that operators can view in the event pane.
														m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, logMsg, false));
													}
													// Restarts the 20-minute window so repeated bad
													// batches do not rerun the row-by-row write on every
													// flush.
													bucket.LastLoggedBatchUpdateFailure = PCInstrumentTime.Now;
													m_UpdateDatabaseEvent.Set();
												}

												// Raised for every bad-data failure, whether or not
												// the retry ran, and bRaisedAlarm then stops the
												// generic batch alarm from also firing.
												RaiseBatchUpdateInvalidDataAlarm(bucket);
												bRaisedAlarm = true;
											}


											// The reason passed with the alarm is the first match
											// in the order timeout, log file, invalid data,
											// constraint. A message containing both "invalid data"
											// and "constraint" is reported as invalid data.
											if (bRaise)
											{
												List<string> args = new List<string>();
												args.Add(bucket.TableName);
												if (bTimedOut)
													args.Add("due to the server timing out");
												else if (bLogFileError)
													args.Add("due to unavailable ldf file");
												else if (bInvalidSQLData)
													args.Add("due to invalid data.");
												else if (bConstraintSQLData)
													args.Add("due to a constraint error.");
												else
													args.Add("due to an unknown exception");

												// Emptying happens only when the alarm is raised. A
												// timeout still within its limit keeps the rows for
												// the next call, and after a row-by-row retry this
												// empty stops the rows already written from being
												// sent again.
												if (m_AlarmEventMgrs != null)
												{
													m_AlarmEventMgrs.RaiseEvent(null, null, null, 50056, args);
												}
												// Since to fail as without this the logger grinds to a halt.
												bucket.Empty();
											}
											string logMsg2 = string.Format("BulkInsertData exception occurred updating table {0}.  " +
												"Data table's buffer cleared, should the exception be thrown due to invalid data in the buffer.",
													bucket.TableName);
											if (m_AlarmEventMgrs != null)
											{
												//raise an event so that operators can view in the event pane.
												m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, logMsg2, false));
											}
										}
										catch (Exception clearEx)
										{
											// A failure during classification or repair is logged
											// separately, and the alarms and events below are
											// still raised.
											WindowsEvent.Log(clearEx, "[LOG]:[WD] Unexpected exception thrown when clearing all connections after a bulk insert " + desc + "error (1).", 51343);
										}
										if (!bRaisedAlarm)
										{
											RaiseBatchUpdateAlarm();
										}

										// include in the message the ConnectionString used
										string err = "BulkInsertData Err - Info:  ConStr = " + GetLoggableConnectionString() + ", repository unknown";
										if (this.m_Repository != null)
										{
											err = string.Format("BulkInsertData Error - Info: (db={0}, server={1}, table ={2})",
													this.m_Repository.Name, this.m_Repository.Server, bucket.TableName);
										}

										if (m_AlarmEventMgrs != null)
										{
											//raise an event so that operators can view in the event pane.
											m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, err, false));
										}
										// raise and event containing the underlying exception message.
										if (m_AlarmEventMgrs != null)
										{
											//raise an event so that operators can view in the event pane.
											m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, ex.ToString(), false));
										}

										System.Diagnostics.Trace.Write("[LOG]:BulkInsertData WriteToServer Failed updating " + bucket.TableName + " table.  Info" + ex.ToString());
									}

								}
								catch (Exception ex)
								{
									// Connection failures are counted per bucket. The seventh one,
									// where the count exceeds 6, drops the buffered rows instead
									// of keeping them for later attempts.
									if (ex.Message.Contains("error occurred while establishing a connection to SQL Server"))
									{
										bucket.ConnectionErrorCount++;
										if (bucket.ConnectionErrorCount > 6)
										{
											bucket.Empty();
										}
									}
									WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when performing a bulk insert " + desc + "(2). " +
										"ConnStr = " + GetLoggableConnectionString(), 51344);
									// Reached when Open or the setup around it fails, so pools are
									// cleared and a connection alarm is raised rather than a batch
									// alarm.
									ClearConnectionPools();
									RaiseConnectionAlarm();
								}
							}
							else
							{
								RaiseBatchUpdateAlarm();
							}
						}
						else
						{
							RaiseConnectionAlarm();
						}
					}
					catch (Exception ex)
					{
						WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when performing a bulk insert " + desc + "(3).", 51346);
						ClearConnectionPools();
						RaiseBatchUpdateAlarm();
					}
					finally
					{
						// Close runs even after a caught failure, so the connection is returned
						// before the using block disposes it.
						if (con != null)
						{
							con.Close();
							con = null;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Catches failures in constructing or disposing the connection, which the inner
				// handlers cannot see.
				WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when performing a bulk insert " + desc + "(4).", 51346);
				ClearConnectionPools();
				RaiseBatchUpdateAlarm();
			}

			return rc;
		}

		/// <summary>
		/// Uses the SQLBulkCopy object to perform an insert of detected row(s) bad rows containing bad data.
		/// The table method attempts to write the bad data to the database on a row by row basis in an attempt to save any
		/// data/rows that is not bad.
		/// </summary>
		///
		/// <returns>
		/// The number of rows that failed to insert.
		/// </returns>
		private int BulkInsertDataWithErrors(ApplicationDataTable bucket)
		{
			// Counts only the rows whose own write threw; the caller subtracts it from the batch
			// size to report the rows saved.
			int badUpdatesCount = 0;
			SqlConnection  con = null;
			SqlBulkCopy bc = null;
			DataTable TempDataTable = null;

			try
			{
				// Clone copies the schema without rows, giving a staging table with the same
				// columns that holds one row at a time.
				TempDataTable = bucket.DataTableBuffer.Clone();

				using (con = new SqlConnection(this.m_ConnectionString))
				{
					try
					{
						if (con != null)
						{
							// Use SQLBulkCopy.WriteToServer() to do the insert 
							//
							bc = new SqlBulkCopy(con);
							if (bc != null)
							{
								try
								{
									con.Open();
									if (this.m_ConnectionAlarm != null)
									{
										ClearConnectionAlarm();
									}
									try
									{
										string text = string.Format("[LOG]:Bulk Update of {0}.",
											bucket.TableName);

										// Runs from the bulk insert's catch block after that
										// call's using block has released the lock, so the lock is
										// taken again here.
										using (bucket.Lock.EnterWrite(33000))
										{
											bc.DestinationTableName = bucket.TableName;
											// One row per batch, so a rejected row fails alone and
											// the rows before it are already on the server.
											bc.BatchSize = 1;

											IDataReader reader = bucket.DataTableBuffer.CreateDataReader();
											object[] dataValues = new object[reader.FieldCount];
											while (reader.Read())
											{
												// Clearing first leaves exactly the current row in
												// the staging table, which the failure handler reads
												// as Rows[0].
												TempDataTable.Rows.Clear();
												reader.GetValues(dataValues);
												// The table was just cleared, so the row is always
												// added rather than matched to an existing one, and
												// true accepts it as unchanged.
												TempDataTable.LoadDataRow(dataValues, true);
												try
												{
													bc.WriteToServer(TempDataTable);
												}
												catch (Exception ex)
												{
													// A rejected row is counted and reported, and the
													// loop carries on with the next row.
													badUpdatesCount++;
													RecordBulkInsertExceptionHandler(TempDataTable, ex);
												}
											}
										}
									}
									catch (Exception ex)
									{
										// A failure outside the per-row try ends the loop, so the
										// returned count covers only the rows tried so far.
										WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in BulkInsertDataWithErrors.", 51336);

										// include in the message the ConnectionString used
										string err = "BulkInsertDataWithErrors Err - Info:  ConStr = " + GetLoggableConnectionString() + ", repository unknown";
										if (this.m_Repository != null)
										{
											err = string.Format("BulkInsertDataWithErrors Error - Info: (db={0}, server={1}, table ={2})",
																this.m_Repository.Name, this.m_Repository.Server, bucket.TableName);
										}

										if (m_AlarmEventMgrs != null)
										{
											//raise an event so that operators can view in the event pane.
											m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, err, false));
										}
										// raise and event containing the underlying exception message.
										if (m_AlarmEventMgrs != null)
										{
											//raise an event so that operators can view in the event pane.
											m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, ex.ToString(), false));
										}
									}
								}
								catch (Exception ex)
								{
									// Open failures here are treated as connection problems, as in
									// the bulk path.
									WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown BulkInsertDataWithErrors.", 51338);
									ClearConnectionPools();
									RaiseConnectionAlarm();
								}
							}
							else
							{
								RaiseBatchUpdateAlarm();
							}
						}
						else
						{
							RaiseConnectionAlarm();
						}
					}
					catch (Exception ex)
					{
						// Catches failures in setting up SqlBulkCopy around the open connection.
						WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown by BulkInsertDataWithErrors (3).", 51340);
						ClearConnectionPools();
						RaiseBatchUpdateAlarm();
					}
					finally
					{
						if (con != null)
						{
							con.Close();
							con = null;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Also catches a failure of the schema Clone, which runs before any connection is
				// made.
				WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown by BulkInsertDataWithErrors (4).", 51340);
				ClearConnectionPools();
				RaiseBatchUpdateAlarm();
			}

			return badUpdatesCount;
		}

		/// <summary>
		/// Needs the staging table to hold exactly the one failed row. sb1 keeps only the columns
		/// whose names appear in the message and goes to the operator event pane, while sb2 lists
		/// every column for the Windows log. If the message mentions Depth, sb1 holds just Depth
		/// and its value. The match is by substring, so a column whose name is part of another word
		/// in the message is also listed.
		/// </summary>
		private void RecordBulkInsertExceptionHandler(DataTable TempDataTable, Exception ex)
		{
			DataRow tempRow = TempDataTable.Rows[0];
			string logMsg = string.Format("BulkInsertDataWithErrors Exception: {0}", ex.Message);

			StringBuilder sb1 = new StringBuilder("BulkInsertDataWithErrors suspect Data: ");
			StringBuilder sb2 = new StringBuilder("BulkInsertDataWithErrors suspect Data: ");
			foreach (DataColumn c in TempDataTable.Columns)
			{
				if (ex.Message.Contains(c.ColumnName))
				{
					sb1.AppendFormat("\t{0}: {1}", c.ColumnName, tempRow[c.ColumnName].ToString());
				}
				sb2.AppendFormat("\t{0}: {1}", c.ColumnName, tempRow[c.ColumnName].ToString());
			}

			if (m_AlarmEventMgrs != null)
			{
				//raise an event so that operators can view in the event pane.
				m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, logMsg, false));
				m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, sb1.ToString(), false));
			}

			WindowsEvent.Log(ex, "[LOG]:[WD] Exception thrown by BulkInsertDataWithErrors.", 51336);
			WindowsEvent.Log(sb2.ToString());
		}

		/// <summary>
		/// Converts through .DateTime and checks the result with the DateTime overload; a throwing
		/// conversion gives false.
		/// </summary>
		private static bool isValidSqlDate(CommonTime datetime)
		{
			bool rtn = false;
			try
			{
				rtn = isValidSqlDate(datetime.DateTime);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when calling isValidSqlDate(PTPDateTime).", 51777);
				rtn = false;
			}
			return rtn;
		}

		private static bool isValidSqlDate(DateTime datetime)
		{
			bool rtn1 = false;
			try
			{
				// Checks against the range SQL Server's datetime type accepts; DateTime.MinValue
				// is earlier than SqlDateTime.MinValue and so gives false.
				rtn1 = (datetime >= System.Data.SqlTypes.SqlDateTime.MinValue.Value) && (datetime <= System.Data.SqlTypes.SqlDateTime.MaxValue.Value);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when calling isValidSqlDate(DateTime).", 51777);
				rtn1 = false;
			}
			return rtn1;
		}

		/// <summary>
		/// Clears the pools only for the configured repository type; any other type does nothing.
		/// </summary>
		public void ClearConnectionPools()
		{
			try
			{
				if (RepositoryType == eRepositoryType.SQLServer)
				{
					SqlConnection.ClearAllPools();
				}
				else if (RepositoryType == eRepositoryType.SQLite)
				{
					SQLiteConnection.ClearAllPools();
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when calling ClearConnectionPools.", 51778);
			}
		}

		/// <summary>
		/// DbConnectionStringBuilder keys are case-insensitive, so both spellings of the password
		/// key are removed whatever their case. A string that cannot be parsed yields an empty
		/// result, and log messages then show an empty ConStr.
		/// </summary>
		private string GetLoggableConnectionString()
		{
			try
			{
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = this.m_ConnectionString;
				builder.Remove("Password");
				builder.Remove("Pwd");
				return builder.ConnectionString;
			}
			catch (Exception)
			{
				return String.Empty;
			}
		}

		private bool SQLiteBulkInsertData(ApplicationTables table, ApplicationDataTable bucket, StateChangeEventHandler BulkInsertSCEventHdlr = null)
		{
			bool rc = false;
			SQLiteConnection  con = null;
			SQLiteTransaction tra = null;
			DataItemLog dataItemLog = null;
			string desc = "";
			string strTime1 = "";
			string strTime2 = "";

			try
			{
				// Serializes every SQLite bulk insert that goes through _SQLiteLock, so only one
				// connection is open inside this block at a time.
				lock (_SQLiteLock)
				{
					using (con = new SQLiteConnection(this.m_ConnectionString))
					{
						if (con != null)
						{
							if (BulkInsertSCEventHdlr != null)
							{
								con.StateChange += BulkInsertSCEventHdlr;
								desc = "with Notification ";
							}
							try
							{

								// Counts connections open inside this method; it is raised here
								// and lowered after Close, and only a value above 1 is traced.
								m_nConnections++;

								// Debugging only....
								if (m_nConnections > 1)
								{
									strTime1 = DateTime.UtcNow.ToString();
									Trace.WriteLine(String.Format("Opening Connection at: {0}  (Con Count = {1}) - {2}", strTime1, m_nConnections, table.ToString()));
								}

								// Debugging only....
								con.DefaultTimeout = 11;
								con.Open();
								if (this.m_ConnectionAlarm != null)
								{
									ClearConnectionAlarm();
								}
								try
								{
									// The writer's inserts are committed together. An exception
									// before Commit disposes the uncommitted transaction, which
									// rolls it back, so none of the batch is written.
									using (tra = con.BeginTransaction())
									{
										string text = string.Format("[LOG]:Bulk Update of {0}.",
											bucket.TableName);
										using (bucket.Lock.EnterWrite(33000))
										{
											// For a table that GetDataItemLog does not map,
											// nothing is written, yet the bucket is still emptied
											// and true returned.
											dataItemLog = GetDataItemLog(table, con, tra);
											if (dataItemLog != null)
											{
												dataItemLog.AlarmEventMgrs = this.m_AlarmEventMgrs;
												// As on SQL Server, a row's TimeStamp is the record time it was logged against;
												// a GPS fix's LatLongObs row too. Only the rows this insert adds, after each
												// table's last rowid, are searched for an item's ObsUID. The Job table has no
												// ObsUID, so a job row keeps the time its trigger gives it.
												string sTimeSql = string.Format("UPDATE [{0}] SET [TimeStamp] = @TimeStamp WHERE rowid > @LastRow AND [ObsUID] = @ObsUID;", bucket.TableName);
												if (table == ApplicationTables.GPSLatLongObs)
												{
													sTimeSql += " UPDATE [LatLongObs] SET [TimeStamp] = @TimeStamp WHERE rowid > @LastLatLongRow AND [ObsUID] = @ObsUID;";
												}
												using (SQLiteCommand cmdTime = new SQLiteCommand(sTimeSql, con, tra))
												{
													cmdTime.Parameters.AddWithValue("@LastRow", LastRowID(bucket.TableName, con, tra));
													if (table == ApplicationTables.GPSLatLongObs)
													{
														cmdTime.Parameters.AddWithValue("@LastLatLongRow", LastRowID("LatLongObs", con, tra));
													}
													SQLiteParameter prmTime = cmdTime.Parameters.Add("@TimeStamp", DbType.DateTime);
													SQLiteParameter prmObsUID = cmdTime.Parameters.Add("@ObsUID", DbType.Int64);
													dataItemLog.SQLiteBulkInsert(bucket);
													CommonTime recordTime;
													foreach (IDataItem item in bucket.DataBuffer)
													{
														if (item.ObsUID != null && table != ApplicationTables.Job && m_SQLiteRecordTimes.TryGetValue(item, out recordTime))
														{
															prmTime.Value = new DateTime(recordTime.Ticks);
															prmObsUID.Value = item.ObsUID.Value;
															cmdTime.ExecuteNonQuery();
														}
													}
												}
												tra.Commit();
												// Blocks until the writer signals that its commit is
												// complete, while both _SQLiteLock and the bucket
												// lock are still held.
												dataItemLog.CommitCompletionEvent?.WaitOne();
												dataItemLog.CommitCompletionEvent = null;
											}
											bucket.Empty();
										}
										ClearBulkUpdateAlarms(bucket);
										rc = true;
									}
								}
								catch (SQLiteException sqlException)
								{
									// A SQLiteException is only logged: no alarm is raised, the
									// bucket is not emptied and false is returned, so its rows
									// remain for the next call.
									WindowsEvent.Log(sqlException, "[LOG]:[WD] SQLiteException ???", 51342);

								}
								catch (Exception ex)
								{
									bool bRaisedAlarm = false;

									WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when performing a sqlite bulk insert " + desc + "(1).", 51342);
									try
									{
										// Unlike the SQL Server path there is no log-file case and
										// no row-by-row retry; bad data only raises the
										// invalid-data alarm.
										bool bTimedOut = ex.Message.Contains("Timeout expired");
										bool bInvalidSQLData = ex.Message.Contains("invalid data");
										bool bConstraintSQLData = ex.Message.Contains("constraint");
										bool bRaise = true;

										// Drops pooled SQLite connections so that the next attempt
										// opens a fresh one.
										SQLiteConnection.ClearAllPools();
										if (bTimedOut)
										{
											bucket.UpdateTimeOutCount++;
											if (bucket.UpdateTimeOutCount <= WriteData.m_nAllowedMissedUpdateTimeOutCount)
											{
												bRaise = false;
											}
										}

										if (bInvalidSQLData || bConstraintSQLData)
										{
											RaiseBatchUpdateInvalidDataAlarm(bucket);
											bRaisedAlarm = true;
										}

										// As in the SQL Server path, the bucket is emptied only
										// when the alarm is raised, and timeouts within the
										// allowed count keep their rows.
										if (bRaise)
										{
											List<string> args = new List<string>();
											args.Add(bucket.TableName);
											if (bTimedOut)
												args.Add("due to the server timing out");
											else if (bInvalidSQLData)
												args.Add("due to invalid data.");
											else if (bConstraintSQLData)
												args.Add("due to a constraint error.");
											else
												args.Add("due to an unknown exception");

											if (m_AlarmEventMgrs != null)
											{
												m_AlarmEventMgrs.RaiseEvent(null, null, null, 50056, args);
											}
											// Since to fail as without this the logger grinds to a halt.
											bucket.Empty();
										}
										string logMsg = string.Format("BulkInsertData exception occurred updating table {0}.  " +
											"Data table's buffer cleared, should the exception be thrown due to invalid data in the buffer.",
												bucket.TableName);
										if (m_AlarmEventMgrs != null)
										{
											//raise an event so that operators can view in the event pane.
											m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, logMsg, false));
										}
									}
									catch (Exception clearEx)
									{
										WindowsEvent.Log(clearEx, "[LOG]:[WD] Unexpected exception thrown when clearing all connections after a bulk insert " + desc + "error (1).", 51343);
									}
									if (!bRaisedAlarm)
									{
										RaiseBatchUpdateAlarm();
									}

									// include in the message the ConnectionString used
									string err = "SQLiteBulkInsertData Err - Info:  ConStr = " + GetLoggableConnectionString() + ", repository unknown";

									if (this.m_Repository != null)
									{
										err = string.Format("SQLiteBulkInsertData Error - Info: (db={0}, server={1}, table ={2})",
												this.m_Repository.Name, this.m_Repository.Server, bucket.TableName);
									}

									if (m_AlarmEventMgrs != null)
									{
										//raise an event so that operators can view in the event pane.
										m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, err, false));
									}
									// raise and event containing the underlying exception message.
									if (m_AlarmEventMgrs != null)
									{
										//raise an event so that operators can view in the event pane.
										m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, ex.ToString(), false));
									}

									System.Diagnostics.Trace.Write("[LOG]:SQLiteBulkInsertData WriteToServer Failed updating " + bucket.TableName + " table.  Info" + ex.ToString());
								}

							}
							catch (Exception ex)
							{
								// Open and setup failures land here and raise a connection alarm
								// instead of a batch alarm.
								WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when performing a sqlite bulk insert " + desc + "(2). " +
									"ConnStr = " + GetLoggableConnectionString(), 51344);
								ClearConnectionPools();
								RaiseConnectionAlarm();
							}
						}
						else
						{
							RaiseConnectionAlarm();
						}

						// Closes and lowers the counter while still inside the lock; a count above
						// zero after this is traced with the time the connection was opened.
						con.Close();
						con = null;
						m_nConnections--;
						if (m_nConnections > 0)
						{
							// Debugging only....
							strTime2 = DateTime.UtcNow.ToString();
							Trace.WriteLine(String.Format("Closing Connection at: {0} (conn opened at {1})   (Con Count = {2})  - {3}",
								strTime2, strTime1, m_nConnections.ToString(), table.ToString()));
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Also catches failures in constructing the connection or taking the lock.
				WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when performing a bulk insert " + desc + "(3).", 51346);
				ClearConnectionPools();
				RaiseBatchUpdateAlarm();
			}
			finally
			{
				// Handles the case where an exception skipped the Close inside the using block.
				if (con != null)
				{
					con.Close();
					con = null;
				}
			}

			return rc;
		}

		/// <summary>
		/// This function is a bit messy.  Really the GetDataItemLog() function should be implementated via a class factory
		/// with each ApplicationTable type that requires a bulk insert having a associated class based on the DataItemLog base class
		/// implementing it's type specific insert procedure.
		/// </summary>
		/// <param name="table"></param>
		/// <param name="Con"></param>
		/// <param name="Trans"></param>
		/// <returns></returns>
		private DataItemLog GetDataItemLog(ApplicationTables table, SQLiteConnection  Con, SQLiteTransaction Trans)
		{
			// Maps each table value to its own writer, bound to the connection and transaction the
			// caller opened. A value not listed, or a writer constructor that throws, gives null,
			// so callers must check for null.
			DataItemLog newInstance = null;
			try
			{
				switch (table)
				{
					case ApplicationTables.AccelerationObs:
						newInstance = (DataItemLog) new AccelerationObsLog(Con, Trans);
						break;
					case ApplicationTables.Alarms:
						newInstance = (DataItemLog)new AlarmsLog(Con, Trans);
						break;
					case ApplicationTables.AlarmStateChanges:
						newInstance = (DataItemLog)new AlarmStateChangesLog(Con, Trans);
						break;
					case ApplicationTables.DepthObs:
						newInstance = (DataItemLog)new DepthObsLog(Con, Trans);
						break;
					case ApplicationTables.DisplacementObs:
						newInstance = (DataItemLog)new DisplacementObsLog(Con, Trans);
						break;
					case ApplicationTables.Events:
						newInstance = (DataItemLog)new EventsLog(Con, Trans);
						break;
					case ApplicationTables.GPSLatLongObs:
						newInstance = (DataItemLog)new GPSLatLongObsLog(Con, Trans);
						break;
					case ApplicationTables.GridPositionObs:
						newInstance = (DataItemLog)new GridPositionObsLog(Con, Trans);
						break;
					case ApplicationTables.HeadingObs:
						newInstance = (DataItemLog)new HeadingObsLog(Con, Trans);
						break;
					case ApplicationTables.LatLongObs:
						newInstance = (DataItemLog)new LatLongObsLog(Con, Trans);
						break;
					case ApplicationTables.LBLRangeObs:
						newInstance = (DataItemLog)new LBLRangeObsLog(Con, Trans);
						break;
					case ApplicationTables.PressureObs:
						newInstance = (DataItemLog)new PressureObsLog(Con, Trans);
						break;
					case ApplicationTables.RangeObs:
						newInstance = (DataItemLog)new RangeObsLog(Con, Trans);
						break;
					case ApplicationTables.PitchRollHeadingObs:
						newInstance = (DataItemLog)new PitchRollHeadingObsLog(Con, Trans);
						break;
					case ApplicationTables.PitchRollObs:
						newInstance = (DataItemLog)new PitchRollObsLog(Con, Trans);
						break;
					case ApplicationTables.SalinityObs:
						newInstance = (DataItemLog)new SalinityObsLog(Con, Trans);
						break;
					case ApplicationTables.SoundSpeedObs:
						newInstance = (DataItemLog)new SoundSpeedObsLog(Con, Trans);
						break;
					case ApplicationTables.SpeedObs:
						newInstance = (DataItemLog)new SpeedObsLog(Con, Trans);
						break;
					case ApplicationTables.TemperatureObs:
						newInstance = (DataItemLog)new TemperatureObsLog(Con, Trans);
						break;
					case ApplicationTables.USBLRangeObs:
						newInstance = (DataItemLog)new USBLRangeObsLog(Con, Trans);
						break;
					case ApplicationTables.USBLVectorObs:
						newInstance = (DataItemLog)new USBLVectorObsLog(Con, Trans);
						break;
					case ApplicationTables.VelocityObs:
						newInstance = (DataItemLog)new VelocityObsLog(Con, Trans);
						break;
					case ApplicationTables.PRHCorrectionData:
						newInstance = (DataItemLog)new PRHCorrectionDataLog(Con, Trans);
						break;
					case ApplicationTables.ObsTrackerMetrics:
						newInstance = (DataItemLog)new ObsTrackerMetricsLog(Con, Trans);
						break;
					case ApplicationTables.EstimateTrackerMetrics:
						newInstance = (DataItemLog)new EstimateTrackerMetricsLog(Con, Trans);
						break;
					case ApplicationTables.Job:
						newInstance = (DataItemLog)new JobDataLog(Con, Trans);
						break;
					case ApplicationTables.RFMParentOffsetUpdate:
						newInstance = (DataItemLog)new RFMParentOffsetUpdateLog(Con, Trans);
						break;
					case ApplicationTables.NavigationQualityObs:
						newInstance = (DataItemLog)new NavigationQualityObsLog(Con, Trans);
						break;
					case ApplicationTables.DXMatrixObs:
						newInstance = (DataItemLog)new DXMatrixObsLog(Con, Trans);
						break;
					case ApplicationTables.MUSBLObs:
						newInstance = (DataItemLog)new MUSBLObsLog(Con, Trans);
						break;
					case ApplicationTables.BatteryObs:
						newInstance = (DataItemLog)new BatteryObsLog(Con, Trans);
						break;
					case ApplicationTables.WaterCurrentObs:
						newInstance = (DataItemLog)new WaterCurrentObsLog(Con, Trans);
						break;
					case ApplicationTables.USBLRangeObsExternalAttitude:
						newInstance = (DataItemLog)new USBLRangeObsExternalAttitudeLog(Con, Trans);
						break;
					case ApplicationTables.NameUIDMap:
						newInstance = (DataItemLog)new NameUIDMapLog(Con, Trans);
						break;
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in helper function GetDataItemLog.", 51762);
			}
			return newInstance;
		}

		#endregion	// Bulk Up-date Functions
	}
	#endregion // WriteData

}
