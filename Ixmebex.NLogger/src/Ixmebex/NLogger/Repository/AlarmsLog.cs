/*
 * Reads and writes alarm records in an Alarms table on SQL Server or SQLite. GenerateSQLStatement
 * picks a T-SQL or SQLite builder by RepositoryType and joins the date, severity, source, parent,
 * association and decimation filters into one query; ReadData then runs that text through the
 * matching reader. Both readers turn each row into an Alarm wrapped in a LoggerDataItem and append
 * it to the caller's list. They fire RxDataHandler whenever the list reaches the buffer size, and
 * once more at the end when this is the last repository. SQLiteBulkInsert writes the Alarm entries
 * of a buffer through one reused parameterised insert inside the current SQLite transaction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.AlarmModel;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
	/// <summary>
	/// Alarm-specific log over DataItemLog: it adds severity filtering and the alarm columns
	/// (AlarmTypeID, Severity, State, Summary, Description, URL, Originator, Category) on top of
	/// the shared source, parent, association and time columns.
	/// </summary>
	[Serializable()]
	class AlarmsLog : DataItemLog
	{
		/// <summary>
		/// A null handler is simply not subscribed; the base receives only the repository details.
		/// </summary>
		public AlarmsLog( IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler ) : base( repository )
		{
			if ( receivedDataHandler != null ) RxDataHandler.SubscribeTo( receivedDataHandler );
		}

		/// <summary>
		/// SQLiteBulkInsert runs its command on SQLiteCon within SQLiteTrans and opens no
		/// connection of its own.
		/// </summary>
		public AlarmsLog( SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran ) : base( sqliteCon, sqliteTran ) { }

		/// <summary>
		/// Returns how many items this call added to RetrievedData, not counting items it already
		/// held. Repository types other than SQL Server and SQLite read nothing and return 0, and
		/// an exception escaping a reader is logged and also yields 0.
		/// </summary>
		public override int ReadData( string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
									  ref List<ILoggerDataItem> RetrievedData )
		{
			int nDataAdded = 0;

			try
			{
				if ( RepositoryType == eRepositoryType.SQLServer )
					nDataAdded = ReadSQLServerData( sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData );
				else if ( RepositoryType == eRepositoryType.SQLite )
					nDataAdded = ReadSQLiteData( sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData );
			}
			catch ( Exception ex )
			{
				WindowsEvent.Log( ex, "[LOG]:[AlOL] Unexpected exception thrown when reading data.", 51441 );
			}

			return nDataAdded;
		}

		/// <summary>
		/// This overload passes no severity filter; the base class builds the query for the
		/// "Alarms" table.
		/// </summary>
		public override string GenerateSQLStatement( List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
													 IReadDataLimits DataLimits, int CumulativeDataCount )
		{
			return GenerateSQLStatement( "Alarms", Sources, Parents, Associations, DataLimits, CumulativeDataCount );
		}

		/// <summary>
		/// An empty result means no query was built, either because the repository type is neither
		/// SQL Server nor SQLite or because building threw and was logged.
		/// </summary>
		public string GenerateSQLStatement( List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
											List<eSeverity> Severities, IReadDataLimits DataLimits, int CumulativeDataCount )
		{
			string sSQL = "";

			try
			{
				if ( RepositoryType == eRepositoryType.SQLServer )
					sSQL = GenerateTSQLStatement( Sources, Parents, Associations, Severities, DataLimits, CumulativeDataCount );
				else if ( RepositoryType == eRepositoryType.SQLite )
					sSQL = GenerateSQLiteStatement( Sources, Parents, Associations, Severities, DataLimits, CumulativeDataCount );
			}
			catch ( Exception ex )
			{
				WindowsEvent.Log( ex );
			}

			return sSQL;
		}

		/// <summary>
		/// The count query likewise goes to the base with the "Alarms" table and no severity
		/// filter.
		/// </summary>
		public override string GenerateCountSQLStatement( List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
														  IReadDataLimits DataLimits )
		{
			return GenerateCountSQLStatement( "Alarms", Sources, Parents, Associations, DataLimits );
		}

		/// <summary>
		/// Builds an OR chain of severity tests from the enum's integer values. Null or empty
		/// input, or any exception, gives "".
		/// </summary>
		string GetSelectedSeverities( List<eSeverity> Severities )
		{
			string sStr = "";

			try
			{
				if ( ( Severities != null ) && ( Severities.Count > 0 ) )
				{
					for ( int n = 0; n < Severities.Count; n++ )
					{
						int nSeverity = ( int )Severities[n];

						// For values 2 and 5 the first pass gives "(Severity = '2') " and the
						// second appends "OR (Severity = '5') ", each test quoting the number as
						// text and ending with a space.
						if ( n == 0 ) sStr = string.Format( "(Severity = '{0}') ", nSeverity.ToString() );
						else sStr = string.Format( "{0}OR (Severity = '{1}') ", sStr, nSeverity.ToString() );
					}
				}
			}
			catch ( Exception ex )
			{
				WindowsEvent.Log( ex );
				sStr = "";
			}

			return sStr;
		}

		/// <summary>
		/// Runs sSQL on a new SqlConnection and builds one Alarm per row, keeping the connection,
		/// command and reader in the shared Connection, Command and Reader fields. nInitialSize
		/// remembers how many items RetrievedData held on entry, so the returned count covers only
		/// rows added here.
		/// </summary>
		private int ReadSQLServerData( string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
									   ref List<ILoggerDataItem> RetrievedData )
		{
			int nDataAdded = 0;
			int nInitialSize = 0;

			if ( RetrievedData != null ) nInitialSize = RetrievedData.Count;

			try
			{
				// The using disposes the connection even when reading throws; the catch below then
				// logs the error and returns the count accumulated so far.
				using ( Connection = new SqlConnection( ConnectionString ) )
				{
					Command = new SqlCommand();

					if ( ( Connection != null ) && ( Command != null ) )
					{
						Command.Connection = Connection;
						Command.CommandType = CommandType.Text;
						Command.CommandText = sSQL;
						// Each query may run for at most 60 seconds before SqlClient raises a
						// timeout exception.
						Command.CommandTimeout = 60;

						List<DataItemType> dataTypes = new List<DataItemType>();

						dataTypes.Add( DataItemType.Alarm );

						Connection.Open();

						Reader = Command.ExecuteReader();

						if ( Reader.HasRows )
						{
							if ( RetrievedData == null ) RetrievedData = new List<ILoggerDataItem>();

							// First we need to map the columns/indexs in the Reader data to the expected DataItem properties.
							// This step is required to ignore columns/data returned by the query that are not required.
							Dictionary<string, string> ColumnInfo = GetRetrievedDataColumnInfo();


							// One DataItem is passed to ExtractRecordsDataItem for every row, and
							// its fields are read into a new Alarm before the next Read.
							DataItem item = new DataItem();
							CommonTime ReceivedTime = CommonTime.MinValue;

							while ( Reader.Read() )
							{
								// ReceivedTime comes back as an out value and is stored with the
								// alarm in the LoggerDataItem.
								ExtractRecordsDataItem( item, bReducedSet, ColumnInfo, out ReceivedTime, DataItemType.UnknownDataItemType );

								// A row whose alarm fields fail to convert is logged and skipped,
								// and the loop goes on to the next row.
								try
								{
									ReferenceFrameUID Originator = null;
									DataObjectUID Category = null;

									// Now we can extract our data item specific stuff...
									int AlarmType = ( int )ExtractRecordsDataValue( "AlarmTypeID", 0, bReducedSet, ColumnInfo );
									short Severity = ( short )ExtractRecordsDataValue( "Severity", ( byte )0, bReducedSet, ColumnInfo );
									short State = ( short )ExtractRecordsDataValue( "State", ( byte )0, bReducedSet, ColumnInfo );
									string Summary = ExtractRecordsDataValue( "Summary", string.Empty, bReducedSet, ColumnInfo );
									string Description = ExtractRecordsDataValue( "Description", string.Empty, bReducedSet, ColumnInfo );
									string URL = ExtractRecordsDataValue( "URL", string.Empty, bReducedSet, ColumnInfo );

									Originator = ExtractNullableReferenceFrameUID( "Originator", bReducedSet, ColumnInfo );
									Category = ExtractNullableAssociationUID( "Category", bReducedSet, ColumnInfo );

									AlarmUID SQLUID = null;

									// A row with no ObsUID gets an AlarmUID from the parameterless
									// constructor instead of a stored value.
									if ( item.ObsUID != null ) SQLUID = new AlarmUID( item.ObsUID.Value );
									else SQLUID = new AlarmUID();

									LoggerDataItem logger = new LoggerDataItem( new Alarm( SQLUID, item.SourceUID, item.ParentUID, item.AssocUID, item.TimeStamp, AlarmType,
																						   ( eSeverity )Severity, Originator, Category, ( eState )State,
																						   Summary, Description, URL ), ReceivedTime );

									RetrievedData.Add( logger );
								}
								catch ( Exception ex )
								{
									WindowsEvent.Log( ex, "[LOG]:[AlOL] Unexpected exception thrown when extracting obs data.",
													  51440 );
								}

								// If the buffer has reached its size we can fire the data event...

								if ( ( RxDataHandler != null ) && ( RetMethod == eDataRetrievalMethod.Buffered )
								  && ( RetrievedData.Count == nBufferSize ) )
								{
									// Buffer full: handlers receive this list object with the
									// final flag false. Exact equality is tested, so with
									// nBufferSize 10 and 3 items on entry the first batch fires
									// after 7 new rows, adding 7 to the count.
									RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, dataTypes, false ) );

									nDataAdded += ( RetrievedData.Count - nInitialSize );

									// A fresh list is started rather than the old one cleared, so
									// the list already handed to handlers is not changed by later
									// rows. The new list holds no caller items, hence nInitialSize
									// becomes 0.
									RetrievedData = new List<ILoggerDataItem>();

									nInitialSize = 0;
								}
							}
						}

						Reader.Close();

						if ( RxDataHandler != null )
						{
							// Only the last repository sends the closing batch with the final flag
							// true; otherwise the remaining items stay in RetrievedData, which
							// goes back to the caller by ref.
							if ( bLastRepository ) RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, dataTypes, true ) );

							if ( RetrievedData != null ) nDataAdded += ( RetrievedData.Count - nInitialSize );
						}
					}

					Connection.Close();
				}
			}
			catch ( Exception ex )
			{
				WindowsEvent.Log( ex, "[LOG]:[AlOL] Unexpected exception thrown when reading data.", 51441 );
			}

			return nDataAdded;
		}

		/// <summary>
		/// Assembles, in order, SET NOCOUNT ON, SELECT with the TOP text from GetTopN and the
		/// selected columns, FROM Alarms, the WHERE built from the date, severity, source, parent,
		/// association and decimation fragments, and then ORDER BY. Decimation is computed from
		/// DataLimits and CumulativeDataCount.
		/// </summary>
		private string GenerateTSQLStatement( List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
											  List<eSeverity> Severities, IReadDataLimits DataLimits, int CumulativeDataCount )
		{
			string sSQL = "";

			try
			{
				List<string> sWhereClauses = new List<string>();

				string sTOP = GetTopN( DataLimits );
				string sNOCOUNT = "SET NOCOUNT ON ";
				string sColumns = GetSelectedColumnsSQL( DataLimits );
				string sSelect = "SELECT " + sTOP + sColumns;
				string sFrom = "FROM Alarms ";
				string sWhereDate = GenerateTSQLWhereDateClause( DataLimits, "", false );
				// Each fragment goes to AddWhereClauseToList, and GetWhereClauseFromList later
				// turns the collected list into the WHERE text.
				AddWhereClauseToList( ref sWhereClauses, sWhereDate );
				string sWhereSeverity = GetSelectedSeverities( Severities );
				AddWhereClauseToList( ref sWhereClauses, sWhereSeverity );
				string sWhereSources = GetSelectedSources( Sources );
				AddWhereClauseToList( ref sWhereClauses, sWhereSources );
				string sWhereParents = GetSelectedParents( Parents );
				AddWhereClauseToList( ref sWhereClauses, sWhereParents );
				string sWhereAssocs = GetSelectedAssociations( Associations );
				AddWhereClauseToList( ref sWhereClauses, sWhereAssocs );
				string sDecimation = GetDecimation( DataLimits, CumulativeDataCount );
				AddWhereClauseToList( ref sWhereClauses, sDecimation );
				string sWhere = GetWhereClauseFromList( sWhereClauses );
				string sOrder = GetOrderBySQL( DataLimits );

				// The parts are concatenated with no separators, so each one must carry its own
				// trailing space, as "FROM Alarms " does.
				sSQL = sNOCOUNT + sSelect + sFrom + sWhere + sOrder;
			}
			catch ( Exception ex )
			{
				WindowsEvent.Log( ex );
			}

			return sSQL;
		}

		/// <summary>
		/// Writes every Alarm in bucket.DataBuffer with one INSERT whose parameters are created
		/// once and only have their values replaced for each item. Committing or rolling back is
		/// left to whoever owns SQLiteTrans. Returns true once the loop finishes.
		/// </summary>
		public override bool SQLiteBulkInsert( ApplicationDataTable bucket )
		{
			bool bRetVal = false;

			try
			{
				using ( SQLiteCommand sqlInsert = new SQLiteCommand( SQLiteCon ) )
				{
					SQLiteParameter pObsUID = CreateSQLiteParamWithValues( sqlInsert, "@ObsUID", DbType.Int64 );
					SQLiteParameter pSourceUID = CreateSQLiteParamWithValues( sqlInsert, "@SourceUID", DbType.Int64 );
					SQLiteParameter pSourceUIDType = CreateSQLiteParamWithValues( sqlInsert, "@SourceUIDType", DbType.Int64 );
					SQLiteParameter pParentUID = CreateSQLiteParamWithValues( sqlInsert, "@ParentUID", DbType.Int64 );
					SQLiteParameter pParentUIDType = CreateSQLiteParamWithValues( sqlInsert, "@ParentUIDType", DbType.Int64 );
					SQLiteParameter pAssocUID = CreateSQLiteParamWithValues( sqlInsert, "@AssocUID", DbType.Int64 );
					SQLiteParameter pTimeStamp = CreateSQLiteParamWithValues( sqlInsert, "@TimeStamp", DbType.DateTime2 );
					SQLiteParameter pTimeStampNanoSeconds = CreateSQLiteParamWithValues( sqlInsert, "@TimeStampNanoSeconds", DbType.Int64 );
					SQLiteParameter pPtpTimeStampNanoSeconds = CreateSQLiteParamWithValues( sqlInsert, "@PtpTimeStampNanoSeconds", DbType.Int64 );
					SQLiteParameter pAlarmTypeID = CreateSQLiteParamWithValues( sqlInsert, "@AlarmTypeID", DbType.Int16 );
					SQLiteParameter pSeverity = CreateSQLiteParamWithValues( sqlInsert, "@Severity", DbType.Int16 );
					SQLiteParameter pOriginator = CreateSQLiteParamWithValues( sqlInsert, "@Originator", DbType.Int64 );
					SQLiteParameter pCategory = CreateSQLiteParamWithValues( sqlInsert, "@Category", DbType.Int16 );
					SQLiteParameter pState = CreateSQLiteParamWithValues( sqlInsert, "@State", DbType.Int16 );
					SQLiteParameter pSummary = CreateSQLiteParamWithValues( sqlInsert, "@Summary", DbType.String );
					SQLiteParameter pDescription = CreateSQLiteParamWithValues( sqlInsert, "@Description", DbType.String );
					SQLiteParameter pURL = CreateSQLiteParamWithValues( sqlInsert, "@URL", DbType.String );

					sqlInsert.CommandText = "INSERT INTO Alarms (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, " +
											"PtpTimeStampNanoSeconds, AlarmTypeID, Severity, Originator, Category, State, Summary, Description, URL) VALUES " +
											"(@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, " +
											"@AlarmTypeID, @Severity, @Originator, @Category, @State, @Summary, @Description, @URL);";

					// Enlisting in SQLiteTrans makes every insert part of that transaction.
					sqlInsert.Transaction = SQLiteTrans;
					sqlInsert.Parameters.Add( pObsUID );
					sqlInsert.Parameters.Add( pSourceUID );
					sqlInsert.Parameters.Add( pSourceUIDType );
					sqlInsert.Parameters.Add( pParentUID );
					sqlInsert.Parameters.Add( pParentUIDType );
					sqlInsert.Parameters.Add( pAssocUID );
					sqlInsert.Parameters.Add( pTimeStamp );
					sqlInsert.Parameters.Add( pTimeStampNanoSeconds );
					sqlInsert.Parameters.Add( pPtpTimeStampNanoSeconds );
					sqlInsert.Parameters.Add( pAlarmTypeID );
					sqlInsert.Parameters.Add( pSeverity );
					sqlInsert.Parameters.Add( pOriginator );
					sqlInsert.Parameters.Add( pCategory );
					sqlInsert.Parameters.Add( pState );
					sqlInsert.Parameters.Add( pSummary );
					sqlInsert.Parameters.Add( pDescription );
					sqlInsert.Parameters.Add( pURL );

					foreach ( IDataItem objItem in bucket.DataBuffer )
					{
						// Entries that are not Alarm instances are skipped without error.
						Alarm item = objItem as Alarm;

						if ( item != null )
						{
							// ObsUID and SourceUID go through the NoNulls extractors, while
							// parent, association, originator and category use the AllowingNulls
							// ones.
							pObsUID.Value = ExtractUIDValueNoNulls( item.ObsUID );
							pSourceUID.Value = ExtractUIDValueNoNulls( item.SourceUID );
							pSourceUIDType.Value = ExtractUIDTypeNoNulls( item.SourceUID );
							pParentUID.Value = ExtractUIDValueAllowingNulls( item.ParentUID );
							pParentUIDType.Value = ExtractUIDTypeAllowingNulls( item.ParentUID );
							pAssocUID.Value = ExtractUIDValueAllowingNulls( item.AssocUID );
							// TimeStampNanoSeconds receives the timestamp's Ticks value.
							pTimeStampNanoSeconds.Value = item.TimeStamp.Ticks;
							pAlarmTypeID.Value = item.AlarmTypeID;
							pSeverity.Value = item.Severity;
							pOriginator.Value = ExtractUIDValueAllowingNulls( item.Originator );
							pCategory.Value = ExtractUIDValueAllowingNulls( item.Category );
							pState.Value = item.State;
							pSummary.Value = item.Summary;
							pDescription.Value = item.Description;
							pURL.Value = item.URL;

							// Each execution inserts one row with the values currently set on the
							// shared parameters.
							sqlInsert.ExecuteNonQuery();
						}
					}

					bRetVal = true;
				}
			}
			catch ( SQLiteException ex )
			{
				// A SQLiteException is logged and the method returns false; rows already inserted
				// stay in the open transaction.
				WindowsEvent.Log( ex, "[LOG]:[WD] SQLiteException ???", 51342 );
			}
			catch ( Exception ex )
			{
				// Any other exception is traced and rethrown to the caller.
				bRetVal = false;
				Trace.WriteLine( ex.ToString() );
				throw ex;
			}

			return bRetVal;
		}

		/// <summary>
		/// SQLite counterpart of ReadSQLServerData with the same buffering and counting. The
		/// connection comes from GetConnection with the ReadOnlyCache option, and the connection,
		/// command and reader live in the shared SQLiteCon, SQLiteCmd and SQLiteReader fields; the
		/// using block disposes the connection when it ends.
		/// </summary>
		private int ReadSQLiteData( string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet,
									ref List<ILoggerDataItem> RetrievedData )
		{
			int nDataAdded = 0;
			int nInitialSize = 0;

			if ( RetrievedData != null ) nInitialSize = RetrievedData.Count;

			try
			{
				using ( SQLiteCon = GetConnection( Repository, true, SQLiteDatabaseOptions.fReadOnly ) )
				{
					SQLiteCmd = SQLiteCon.CreateCommand();

					if ( ( SQLiteCon != null ) && ( SQLiteCmd != null ) )
					{
						SQLiteCmd.CommandType = CommandType.Text;
						SQLiteCmd.CommandText = sSQL;

						List<DataItemType> dataTypes = new List<DataItemType>();

						dataTypes.Add( DataItemType.Alarm );

						SQLiteReader = SQLiteCmd.ExecuteReader();

						if ( SQLiteReader.HasRows )
						{
							if ( RetrievedData == null ) RetrievedData = new List<ILoggerDataItem>();

							// First we need to map the columns/indexs in the Reader data to the expected DataItem properties.
							// This step is required to ignore columns/data returned by the query that are not required.
							Dictionary<string, string> ColumnInfo = GetRetrievedSQLiteDataColumnInfo();


							// As in the SQL Server reader, one DataItem is filled per row, and
							// the row's record time comes back as the received time.
							DataItem item = new DataItem();
							CommonTime ReceivedTime = CommonTime.MinValue;

							while ( SQLiteReader.Read() )
							{
								ExtractSQLiteRecordsDataItem( item, bReducedSet, ColumnInfo, out ReceivedTime, DataItemType.UnknownDataItemType );

								try
								{
									ReferenceFrameUID Originator = null;
									DataObjectUID Category = null;

									// Now we can extract our data item specific stuff...
									int AlarmType = ExtractSQLiteRecordsDataValue( "AlarmTypeID", 0, bReducedSet, ColumnInfo );
									// Severity and State are read with short defaults and cast to
									// eSeverity and eState below; the stored numbers get no range
									// check.
									short Severity = ExtractSQLiteRecordsDataValue( "Severity", ( short )0, bReducedSet, ColumnInfo );
									short State = ExtractSQLiteRecordsDataValue( "State", ( short )0, bReducedSet, ColumnInfo );
									string Summary = ExtractSQLiteRecordsDataValue( "Summary", string.Empty, bReducedSet, ColumnInfo );
									string Description = ExtractSQLiteRecordsDataValue( "Description", string.Empty, bReducedSet, ColumnInfo );
									string URL = ExtractSQLiteRecordsDataValue( "URL", string.Empty, bReducedSet, ColumnInfo );

									Originator = ExtractSQLiteNullableReferenceFrameUID( "Originator", bReducedSet, ColumnInfo );
									Category = ExtractSQLiteNullableAssociationUID( "Category", bReducedSet, ColumnInfo );

									AlarmUID SQLUID = null;

									if ( item.ObsUID != null ) SQLUID = new AlarmUID( item.ObsUID.Value );
									else SQLUID = new AlarmUID();

									Alarm alarm = new Alarm( SQLUID, item.SourceUID, item.ParentUID, item.AssocUID, item.TimeStamp, AlarmType, ( eSeverity )Severity, Originator, Category,
															 ( eState )State, Summary, Description, URL );

									RetrievedData.Add( new LoggerDataItem( alarm, ReceivedTime ) );
								}
								catch ( Exception ex )
								{
									WindowsEvent.Log( ex, "[LOG]:[AlOL] Unexpected exception thrown when extracting obs data.",
													  51440 );
								}

								// If the buffer has reached its size we can fire the data event...

								if ( ( RxDataHandler != null ) && ( RetMethod == eDataRetrievalMethod.Buffered ) && ( RetrievedData.Count == nBufferSize ) )
								{
									// Same exact-size flush as the SQL Server path: the full list
									// goes to handlers with the final flag false, its new items
									// are counted, and a fresh list starts with nInitialSize 0.
									RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, dataTypes, false ) );

									nDataAdded += ( RetrievedData.Count - nInitialSize );

									RetrievedData = new List<ILoggerDataItem>();

									nInitialSize = 0;
								}
							}
						}

						SQLiteReader.Close();

						if ( RxDataHandler != null )
						{
							if ( bLastRepository ) RxDataHandler.Fire( this, new ReceivedLoggerDataEventArgs( RetrievedData, dataTypes, true ) );

							if ( RetrievedData != null ) nDataAdded += ( RetrievedData.Count - nInitialSize );
						}
					}
				}
			}
			catch ( Exception ex )
			{
				WindowsEvent.Log( ex, "[LOG]:[AlOL] Unexpected exception thrown when reading data.", 51441 );
			}

			return nDataAdded;
		}

		/// <summary>
		/// Builds the same filter chain as GenerateTSQLStatement but uses the SQLite date clause.
		/// It limits the row count with GetLIMIT text placed after ORDER BY instead of a TOP in the
		/// SELECT.
		/// </summary>
		private string GenerateSQLiteStatement( List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations,
												List<eSeverity> Severities, IReadDataLimits DataLimits, int CumulativeDataCount )
		{
			string sSQL = "";

			try
			{
				List<string> sWhereClauses = new List<string>();

				string sLIMIT = GetLIMIT( DataLimits );
				string sColumns = GetSelectedColumnsSQL( DataLimits );
				string sSelect = "SELECT " + sColumns;
				string sFrom = "FROM Alarms ";
				string sWhereDate = GenerateSQLiteWhereDateClause( DataLimits, "" );
				AddWhereClauseToList( ref sWhereClauses, sWhereDate );
				string sWhereSeverity = GetSelectedSeverities( Severities );
				AddWhereClauseToList( ref sWhereClauses, sWhereSeverity );
				string sWhereSources = GetSelectedSources( Sources );
				AddWhereClauseToList( ref sWhereClauses, sWhereSources );
				string sWhereParents = GetSelectedParents( Parents );
				AddWhereClauseToList( ref sWhereClauses, sWhereParents );
				string sWhereAssocs = GetSelectedAssociations( Associations );
				AddWhereClauseToList( ref sWhereClauses, sWhereAssocs );
				string sDecimation = GetDecimation( DataLimits, CumulativeDataCount );
				AddWhereClauseToList( ref sWhereClauses, sDecimation );
				string sWhere = GetWhereClauseFromList( sWhereClauses );
				string sOrder = GetOrderBySQL( DataLimits );

				// An explicit space separates the LIMIT text from the ORDER BY text.
				sSQL = sSelect + sFrom + sWhere + sOrder + " " + sLIMIT;
			}
			catch ( Exception ex )
			{
				WindowsEvent.Log( ex );
			}

			return sSQL;
		}
	}
}
