/*
 * Stores range observations in SQLite and reads them back from either SQLite or SQL Server. Reads
 * use query text built here, filtered by time, source, parent, association and decimation. A write
 * goes through SQLiteBulkInsert, which puts each observation into RangeObs, its up-to-four relay
 * nodes into Nodes and any beacon vector into BeaconVectorObs, all on the connection and
 * transaction the instance holds. A read starts with GenerateSQLStatement, whose text the caller
 * hands to ReadData; ReadData dispatches on RepositoryType to a reader that rebuilds RangeObs
 * objects row by row from the joined tables. Rows collect in the caller's list and, in push mode,
 * go to RxDataHandler each time the list reaches the buffer size, with a final flagged push after
 * the last repository. Connection, command and reader are held in inherited fields rather than
 * locals, so each read or write replaces what those fields held before.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;

using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Range-observation specialisation of DataItemLog: it supplies the RangeObs-specific query
    /// text, the row-to-object mapping for both database kinds and the three-table SQLite insert,
    /// while buffering, event raising, where-clause fragments and per-column value extraction come
    /// from inherited members.
    /// </summary>
    [Serializable]
    class RangeObsLog : DataItemLog
    {

        #region Public Methods

        /// <summary>
        /// Builds a log over the given repository; when a handler is supplied it is subscribed to
        /// RxDataHandler so that the batches ReadData pushes reach it. A null handler skips the
        /// subscription, and results are then taken from the list that ReadData fills.
        /// </summary>
        public RangeObsLog(IRepositoryDetails repository, Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate receivedDataHandler)
                    : base(repository)
        {
            //---------------------------------------------------------------------
            // Function to create a range observation log
            //---------------------------------------------------------------------
            if (receivedDataHandler != null)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler, 0L);
            }
        }

        /// <summary>
        /// Constructor for opening as a non-primary database
        /// </summary>
        /// <param name="sqliteCon"></param>
        /// <param name="sqliteTran"></param>
        public RangeObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
                    : base(sqliteCon, sqliteTran)
        {
        }

        /// <summary>
        /// Dispatches on RepositoryType; any other repository type reads nothing and returns 0. The
        /// result is the number of items this call added to the output, not counting items the list
        /// already held on entry. Both readers catch their own exceptions, so this outer catch only
        /// logs what escapes the dispatch itself and then returns 0.
        /// </summary>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<Observations.ILoggerDataItem> RetrievedData)
        {
            //---------------------------------------------------------------------
            // Method to read data from the specified repository
            //
            // Data is returned either via the RxDataHandler event or via the
            // RetrievedData variable, depending upon the specified RetMethod
            //---------------------------------------------------------------------
            int numRetrieved = 0;
            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    // CONFIGURED FOR A TSQL DATABASE:
                    numRetrieved = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    // CONFIGURED FOR A SQLITE DATABASE:
                    numRetrieved = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[ROL] Unexpected exception thrown when reading data.", 51570);
            }
            return numRetrieved;
        }

        /// <summary>
        /// Returns the dialect-specific SELECT for the configured repository kind. An unsupported
        /// repository type, or an exception while building, yields an empty string rather than an
        /// error, so callers must be ready for empty query text.
        /// </summary>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            //-----------------------------------------------------------------
            // When executed, returns TimeStamp, SourceUID and datastructures
            // of all Range Observations
            //-----------------------------------------------------------------
            String SQLStatement = "";
            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    // CONFIGURED FOR A TSQL DATABASE:
                    SQLStatement = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    // CONFIGURED FOR A SQLITE DATABASE:
                    SQLStatement = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return SQLStatement;
        }

        /// <summary>
        /// Delegates to the inherited overload, passing the RangeObs table name as the only part
        /// specific to this class; the filters are the same lists and limits the data query
        /// receives.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            //-----------------------------------------------------------------
            // When executed, returns the number of matching DataItems
            //-----------------------------------------------------------------
            return this.GenerateCountSQLStatement("RangeObs", Sources, Parents, Associations, DataLimits);
        }

        #endregion

        #region Private Methods

        #region Methods specific to SQL Server

        /// <summary>
        /// Runs sSQL on a new SqlConnection and turns each row into a RangeObs wrapped in a
        /// LoggerDataItem. numAlreadyRetrieved records how many items the caller's list held on
        /// entry, so those are left out of the count, and it drops to 0 once a push replaces the
        /// list. Example: an entry list of 3 with nBufferSize 10 reaches 10 after 7 rows, is
        /// pushed, numRetrieved becomes 10 - 3 = 7 and a fresh empty list takes its place.
        /// </summary>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            //---------------------------------------------------------------------
            // Method to read data from a TSQL repository
            //
            // Data is returned either via the RxDataHandler event or via the
            // RetrievedData variable, depending upon the specified RetMethod
            //---------------------------------------------------------------------
            int numRetrieved = 0;
            int numAlreadyRetrieved = 0;
            if (RetrievedData != null) { numAlreadyRetrieved = RetrievedData.Count; }
            try
            {
                // The connection is both kept in the Connection field and owned by the using
                // block, which disposes it on exit even when reading throws part way through.
                using (var con = this.Connection = new System.Data.SqlClient.SqlConnection(ConnectionString))
                {
                    this.Command = new SqlCommand();
                    if ((this.Connection != null) && (this.Command != null))
                    {
                        this.Command.Connection = this.Connection;
                        this.Command.CommandType = System.Data.CommandType.Text;
                        this.Command.CommandText = sSQL;
                        // CommandTimeout is in seconds, so a query that runs past a minute throws;
                        // the outer catch logs it and the method returns the count reached by
                        // earlier pushes.
                        this.Command.CommandTimeout = 60;

                        // Tells subscribers that every item in the batches sent from this read is
                        // a RangeObs.
                        List<DataItemType> pushedObsTypes = new List<DataItemType>();
                        pushedObsTypes.Add(DataItemType.RangeObs);

                        this.Connection.Open();
                        this.Reader = this.Command.ExecuteReader();
                        // With no rows the caller's list is left as passed, which may be null, and
                        // the loop is skipped; the final push below can then carry a null list.
                        if (this.Reader.HasRows == true)
                        {
                            if (RetrievedData == null) { RetrievedData = new List<ILoggerDataItem>(); }

                            //Get metadata and data indxed by the column names for all fields
                            Dictionary<string, string> columnInfo = GetRetrievedDataColumnInfo();

                            //generate an empty one so we dont re-create it every loop
                            DataItem sourceData = new DataItem();
                            // Set for each row through the out parameter of ExtractRecordsDataItem
                            // and used as the LoggerDataItem timestamp, separate from the
                            // observation's own TimeStamp.
                            CommonTime retrievedTimeStamp = CommonTime.MinValue;

                            // Each row is decoded in its own try, so a failure logs and drops only
                            // that row; the buffer-size check after it still runs for every row.
                            while (this.Reader.Read() == true)
                            {
                                // Fills the reused sourceData from the current row; its ObsUID,
                                // SourceUID, ParentUID, AssocUID, TimeStamp and FixNumber are read
                                // from it further down when the RangeObs is assembled.
                                ExtractRecordsDataItem(sourceData, bReducedSet, columnInfo, out retrievedTimeStamp);
                                try
                                {
                                    // Each value is looked up by column name through columnInfo,
                                    // with the second argument as the fallback. Durations are
                                    // stored as raw tick counts and are rebuilt as TimeSpans
                                    // below.
                                    long TravelTimeTicks = ExtractRecordsDataValue("TravelTime", (long)0, bReducedSet, columnInfo);
                                    bool TravelTimeValid = ExtractRecordsDataValue("TravelTimeValid", false, bReducedSet, columnInfo);
                                    double SignalLevel = ExtractRecordsDataValue("SignalLevel", (double)0, bReducedSet, columnInfo);
                                    double SignalNoiseRatio = ExtractRecordsDataValue("SignalNoiseRatio", (double)0, bReducedSet, columnInfo);
                                    double Doppler = ExtractRecordsDataValue("Doppler", (double)0, bReducedSet, columnInfo);
                                    long PulseLengthTicks = ExtractRecordsDataValue("PulseLength", (long)0, bReducedSet, columnInfo);
                                    long RangeSDTicks = ExtractRecordsDataValue("RangeSD", (long)0, bReducedSet, columnInfo);
                                    int CrossCorrelation = ExtractRecordsDataValue("CrossCorrelation", (int)0, bReducedSet, columnInfo);
                                    int DecibelVoltage = ExtractRecordsDataValue("DecibelVoltage", (int)0, bReducedSet, columnInfo);
                                    int InterferenceLevel = ExtractRecordsDataValue("InterferenceLevel", (int)0, bReducedSet, columnInfo);
                                    long TimeOfTransmissionTicks = ExtractRecordsDataValue("TimeOfTransmission", (long)0, bReducedSet, columnInfo);
                                    double SurfaceSV = ExtractRecordsDataValue("SurfaceSV", double.NaN, bReducedSet, columnInfo);
                                    double ColumnSV = ExtractRecordsDataValue("ColumnSV", double.NaN, bReducedSet, columnInfo);

                                    // Ticks are 100 ns units, so a stored TravelTime of 12,500,000
                                    // becomes a TimeSpan of 1.25 s.
                                    TimeSpan TravelTime = new TimeSpan(TravelTimeTicks);
                                    TimeSpan PulseLength = new TimeSpan(PulseLengthTicks);
                                    TimeSpan RangeSD = new TimeSpan(RangeSDTicks);

                                    // Four fixed relay slots match the four column groups of the
                                    // Nodes table. Slot k's ID, turnaround time and Tx and Rx
                                    // associations are passed to the constructor together, so the
                                    // index must line up across all four lists.
                                    List<DeviceUID> NodeIDs = new List<DeviceUID>();
                                    NodeIDs.Add(ExtractNullableDeviceUID("NodeID1", bReducedSet, columnInfo));
                                    NodeIDs.Add(ExtractNullableDeviceUID("NodeID2", bReducedSet, columnInfo));
                                    NodeIDs.Add(ExtractNullableDeviceUID("NodeID3", bReducedSet, columnInfo));
                                    NodeIDs.Add(ExtractNullableDeviceUID("NodeID4", bReducedSet, columnInfo));

                                    List<TimeSpan> TurnAroundTimes = new List<TimeSpan>();
                                    TurnAroundTimes.Add(ExtractNullableTimeSpan("TAT1", bReducedSet, columnInfo));
                                    TurnAroundTimes.Add(ExtractNullableTimeSpan("TAT2", bReducedSet, columnInfo));
                                    TurnAroundTimes.Add(ExtractNullableTimeSpan("TAT3", bReducedSet, columnInfo));
                                    TurnAroundTimes.Add(ExtractNullableTimeSpan("TAT4", bReducedSet, columnInfo));

                                    List<AssociationUID> TxAssociationUIDs = new List<AssociationUID>();
                                    TxAssociationUIDs.Add(ExtractNullableAssociationUID("TxAssocUID1", bReducedSet, columnInfo));
                                    TxAssociationUIDs.Add(ExtractNullableAssociationUID("TxAssocUID2", bReducedSet, columnInfo));
                                    TxAssociationUIDs.Add(ExtractNullableAssociationUID("TxAssocUID3", bReducedSet, columnInfo));
                                    TxAssociationUIDs.Add(ExtractNullableAssociationUID("TxAssocUID4", bReducedSet, columnInfo));

                                    List<AssociationUID> RxAssociationUIDs = new List<AssociationUID>();
                                    RxAssociationUIDs.Add(ExtractNullableAssociationUID("RxAssocUID1", bReducedSet, columnInfo));
                                    RxAssociationUIDs.Add(ExtractNullableAssociationUID("RxAssocUID2", bReducedSet, columnInfo));
                                    RxAssociationUIDs.Add(ExtractNullableAssociationUID("RxAssocUID3", bReducedSet, columnInfo));
                                    RxAssociationUIDs.Add(ExtractNullableAssociationUID("RxAssocUID4", bReducedSet, columnInfo));

                                    // retrieve the BeaconVectorObs associated with this RangeObs (NOTE: might not be present)
                                    int BvoCrossCorrelation = ExtractRecordsDataValue("BvoCrossCorrelation", (int)0, bReducedSet, columnInfo);
                                    int BvoDecibelVoltage = ExtractRecordsDataValue("BvoDecibelVoltage", (int)0, bReducedSet, columnInfo);
                                    double BvoSignalNoiseRatio = ExtractRecordsDataValue("BvoSignalNoiseRatio", double.NaN, bReducedSet, columnInfo);
                                    int BvoInterferenceLevel = ExtractRecordsDataValue("BvoInterferenceLevel", (int)0, bReducedSet, columnInfo);
                                    double BvoKx = ExtractRecordsDataValue("BvoKx", double.NaN, bReducedSet, columnInfo);
                                    double BvoKy = ExtractRecordsDataValue("BvoKy", double.NaN, bReducedSet, columnInfo);
                                    double BvoKz = ExtractRecordsDataValue("BvoKz", double.NaN, bReducedSet, columnInfo);
                                    bool BvoKxValid = ExtractRecordsDataValue("BvoKxValid", false, bReducedSet, columnInfo);
                                    bool BvoKyValid = ExtractRecordsDataValue("BvoKyValid", false, bReducedSet, columnInfo);
                                    bool BvoKzValid = ExtractRecordsDataValue("BvoKzValid", false, bReducedSet, columnInfo);
                                    bool BvoValid = ExtractRecordsDataValue("BvoValid", false, bReducedSet, columnInfo);
                                    double BvoFrequencyHz = ExtractRecordsDataValue("BvoFrequencyHz", double.NaN, bReducedSet, columnInfo);
                                    double BvoQBSum = ExtractRecordsDataValue("BvoQBSum", Double.NaN, bReducedSet, columnInfo);
                                    int BvoGoodSamples = ExtractRecordsDataValue("BvoGoodSamples", (Byte)0, bReducedSet, columnInfo);
                                    double BvoDirectionSD = ExtractRecordsDataValue("BvoDirectionSD", double.NaN, bReducedSet, columnInfo);
                                    double BvoSoundVelocity = ExtractRecordsDataValue("BvoSoundVelocity", double.NaN, bReducedSet, columnInfo);
                                    bool BvoCalibrated = ExtractRecordsDataValue("BvoCalibrated", false, bReducedSet, columnInfo);

                                    BeaconVectorObs BvObs = null;
                                    // A non-NaN signal-to-noise ratio is the only test for a
                                    // recovered beacon vector. The other Bvo values are not
                                    // checked, so a row with a ratio but NaN direction components
                                    // still produces an object.
                                    if (double.IsNaN(BvoSignalNoiseRatio) == false)  // use BvoSignalNoiseRatio to see if a BV was recovered
                                    {
                                        // this has been mostly copied from LoggerDataItemLog (see doxygen notes)
                                        BvObs = new BeaconVectorObs();
                                        BvObs.Diagnostics.CrossCorrelationValue = BvoCrossCorrelation;
                                        BvObs.Diagnostics.SignalToNoiseValue = BvoSignalNoiseRatio;
                                        BvObs.Diagnostics.AmplitudeValue = BvoDecibelVoltage;
                                        BvObs.Diagnostics.InterferenceLevelValue = BvoInterferenceLevel;
                                        // The vector takes the observation's timestamp, because
                                        // the BeaconVectorObs table has no time column of its own.
                                        BvObs.Vector.TimeStamp = sourceData.TimeStamp;
                                        BvObs.Vector.Jx = BvoKx;
                                        BvObs.Vector.Jy = BvoKy;
                                        BvObs.Vector.Jz = BvoKz;
                                        // Assumes the ValidArray of a new BeaconVectorObs already
                                        // has at least three entries.
                                        BvObs.Vector.JxJyJz.ValidArray[0] = BvoKxValid;
                                        BvObs.Vector.JxJyJz.ValidArray[1] = BvoKyValid;
                                        BvObs.Vector.JxJyJz.ValidArray[2] = BvoKzValid;
                                        BvObs.Vector.JxJyValid = BvoValid;
                                        BvObs.Vector.FrequencyHz = BvoFrequencyHz;
                                        BvObs.Vector.QJSum = BvoQBSum;
                                        BvObs.Vector.GoodSamples = BvoGoodSamples;
                                        BvObs.Vector.DirectionSD = BvoDirectionSD;
                                        BvObs.SoundVelocity = BvoSoundVelocity;
                                        BvObs.Calibrated = BvoCalibrated;
                                    }
                                    // create the RangeObs, using values retrieved above
                                    RangeObsUID obsUID1 = null;
                                    // A NULL ObsUID gives a RangeObsUID from its parameterless
                                    // constructor instead of a stored identity.
                                    if (sourceData.ObsUID != null)
                                    {
                                        obsUID1 = new RangeObsUID(sourceData.ObsUID.Value);
                                    }
                                    else
                                    {
                                        obsUID1 = new RangeObsUID();
                                    }

                                    // Arguments follow the constructor's order: identity,
                                    // timestamp, range measures, then the four node slots, each as
                                    // node ID, turnaround time, Tx association and Rx association.
                                    RangeObs retrieved = new RangeObs(obsUID1,
                                                                sourceData.SourceUID, sourceData.ParentUID, sourceData.AssocUID,
                                                                sourceData.TimeStamp, TravelTime, TravelTimeValid, SignalLevel,
                                                                SignalNoiseRatio, Doppler, PulseLength, RangeSD,
                                                                NodeIDs[0], TurnAroundTimes[0],
                                                                TxAssociationUIDs[0], RxAssociationUIDs[0],
                                                                NodeIDs[1], TurnAroundTimes[1],
                                                                TxAssociationUIDs[1], RxAssociationUIDs[1],
                                                                NodeIDs[2], TurnAroundTimes[2],
                                                                TxAssociationUIDs[2], RxAssociationUIDs[2],
                                                                NodeIDs[3], TurnAroundTimes[3],
                                                                TxAssociationUIDs[3], RxAssociationUIDs[3], 0);
                                    if (retrieved != null)
                                    {
                                        LoggerDataItem dataItem = new LoggerDataItem(retrieved, retrievedTimeStamp);
                                        // These are set after construction because the constructor
                                        // call takes none of them; FixNumber comes from sourceData
                                        // rather than from a column read in this method.
                                        retrieved.SurfaceSV = SurfaceSV;
                                        retrieved.ColumnSV = ColumnSV;
                                        retrieved.FixNumber = sourceData.FixNumber;
                                        retrieved.CrossCorrelationValue = CrossCorrelation;
                                        retrieved.AmplitudeValue = DecibelVoltage;
                                        retrieved.InterferenceLevelValue = InterferenceLevel;
                                        retrieved.BeaconVectorObs = BvObs;
                                        // A stored 0 is treated as no transmission time and leaves
                                        // TimeOfTransmission as the constructor set it; a non-zero
                                        // value is tied to the originator of the observation's own
                                        // timestamp.
                                        if (TimeOfTransmissionTicks != 0)
                                        {
                                            retrieved.TimeOfTransmission = new InstrumentTime(TimeOfTransmissionTicks, retrieved.TimeStamp.Originator);
                                        }
                                        // The list item pairs the observation with
                                        // retrievedTimeStamp from this row.
                                        RetrievedData.Add((ILoggerDataItem)new LoggerDataItem(retrieved, retrievedTimeStamp));
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[ROL] Unexpected exception thrown when extracting obs data.", 51569);
                                }

                                // Once the buffer is full (when pushing), pass the data to the SubscribeTo Event and clear the buffer
                                if ((this.RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // false marks an intermediate batch; the final push below
                                    // passes true.
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, pushedObsTypes, false));
                                    numRetrieved = numRetrieved + (RetrievedData.Count - numAlreadyRetrieved);
                                    // A new list replaces the old one instead of clearing it, so
                                    // the list handed to subscribers is not changed afterwards;
                                    // the caller's ref variable ends up pointing at the newest
                                    // list.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    numAlreadyRetrieved = 0;
                                }
                            }
                        }
                        this.Reader.Close();

                        // We've reached the end of the last repostiory - push any remaining data to the SubscribeTo event
                        if (this.RxDataHandler != null)
                        {
                            // Only the last repository in a multi-repository read sends the
                            // closing batch. Otherwise leftover items stay in RetrievedData and go
                            // back through the ref parameter into the next repository's read,
                            // where they count as already retrieved.
                            if (bLastRepository == true)
                            {
                                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, pushedObsTypes, true));
                            }
                            // The count is updated only inside the RxDataHandler check, so without
                            // a handler this method returns 0 even when rows were added to the
                            // list.
                            if (RetrievedData != null)
                            {
                                numRetrieved = numRetrieved + (RetrievedData.Count - numAlreadyRetrieved);
                            }
                        }
                    }
                    // Closes inside the using block; disposal on exit also covers the paths where
                    // an exception skips this line.
                    this.Connection.Close();
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[ROL] Unexpected exception thrown when reading data.", 51570);
            }

            return numRetrieved;
        }

        /// <summary>
        /// Builds SET NOCOUNT ON, SELECT with an optional TOP, the column list, FROM with joins,
        /// the filters and ORDER BY. The fragments are joined with no separators, so each one must
        /// carry its own leading or trailing space.
        /// </summary>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            //-----------------------------------------------------------------
            // When executed, returns TimeStamp, SourceUID and datastructures
            // of all Range Observations
            //-----------------------------------------------------------------
            String SQLStatement = "";
            try
            {
                List<string> WhereClauses = new List<string>();

                // generate the TopN string (option to return the most recent N results)
                String TopN = GetTopN(DataLimits);

                // precede this SQL with an instruction to turn off returning row counts.
                // Counting the rows add an extra calculation to the SQL Server when
                // tha data volume is high and when sorting the data in descending TimeStamp
                // order
                string SETNOCOUNTON = "SET NOCOUNT ON ";

                // specifiy the columns to extract (or leave blank to extract all):
                string TSQLColumnSQL = "";
                // With no explicit field list, the column list is assembled from the schema
                // version, because naming a column the database lacks would fail the whole query.
                if (DataLimits.Fields == null)
                {
                    string strFixNumber = "";
                    string BvoTestColumns = "";
                    string BvoSelectColumns = "";
                    string TimeOfTransmission = "";

                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        strFixNumber = " r.[FixNumber],";
                    }
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        // Starts with a comma because it is appended after n.RxAssocUID4, which
                        // has none. BvoSelectColumns instead ends with one because it sits between
                        // r.RangeSD and the node columns.
                        BvoTestColumns = ", b.BvoCrossCorrelation, b.BvoDecibelVoltage, b.BvoSignalNoiseRatio, " +
                          "b.BvoInterferenceLevel, b.BvoKx, b.BvoKy, b.BvoKz, " +
                          "b.BvoKxValid, b.BvoKyValid, b.BvoKzValid, b.BvoValid, " +
                          "b.BvoFrequencyHz, b.BvoQBSum, b.BvoGoodSamples, " +
                          "b.BvoDirectionSD, b.BvoSoundVelocity, b.BvoCalibrated ";
                        BvoSelectColumns =
                          " r.CrossCorrelation, r.DecibelVoltage, r.InterferenceLevel,";
                    }

                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.20", DataLimits.SchemaVersion) >= 0)
                    {
                        TimeOfTransmission = " r.TimeOfTransmission, ";
                    }

                    TSQLColumnSQL =
                        " r.ObsUID, r.SourceUID, r.SourceUIDType, r.ParentUID, r.ParentUIDType, r.AssocUID, ";
                    // This check compares against this.Repository.Version.SchemaVersion rather
                    // than DataLimits.SchemaVersion. It chooses between the tick-based time
                    // columns plus SurfaceSV and ColumnSV, and the nanosecond time columns.
                    if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
                    {
                        TSQLColumnSQL += " r.[TimeStamp], r.[CommonTimeStampTicks], r.[InstrumentTimeStampTicks], r.[TimeOriginatorUID],";
                        TSQLColumnSQL += " r.SurfaceSV, r.ColumnSV,";
                    }
                    else
                    {
                        TSQLColumnSQL += " r.[TimeStamp], r.[TimeStampNanoSeconds], r.[PtpTimeStampNanoSeconds],";
                    }
                    // Example: when all three earlier checks pass, the list runs r.RangeSD,
                    // r.CrossCorrelation, r.DecibelVoltage, r.InterferenceLevel,
                    // r.TimeOfTransmission, n.NodeID1 and ends with the b. columns. When none
                    // pass, it runs r.RangeSD, n.NodeID1 and ends at n.RxAssocUID4.
                    TSQLColumnSQL +=
                        strFixNumber +
                        " r.TravelTime, r.TravelTimeValid, r.SignalLevel, r.SignalNoiseRatio, r.Doppler, " +
                        " r.PulseLength, r.RangeSD," + BvoSelectColumns + TimeOfTransmission + "" +
                        " n.NodeID1, n.TAT1, n.TxAssocUID1, n.RxAssocUID1, " +
                        " n.NodeID2, n.TAT2, n.TxAssocUID2, n.RxAssocUID2, " +
                        " n.NodeID3, n.TAT3, n.TxAssocUID3, n.RxAssocUID3, " +
                        " n.NodeID4, n.TAT4, n.TxAssocUID4, n.RxAssocUID4 " + BvoTestColumns;
                }
                else
                {
                    // A caller-supplied field list replaces the whole generated column list,
                    // including the version gating above.
                    TSQLColumnSQL = GetSelectedColumnsSQL(DataLimits);
                }

                // generate the string to join the BVO table if version=1.00.00.19
                string joinBeaconVectorObs = "";
                if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                {
                    joinBeaconVectorObs = "LEFT OUTER JOIN BeaconVectorObs b ON r.ObsUID = b.ObsUID ";
                }

                // generate the below-specified selects
                string SelectClause = "SELECT " + TopN + TSQLColumnSQL;
                // Inner join with Nodes, so an observation that has no Nodes row is not returned;
                // SQLiteBulkInsert writes one Nodes row for every observation it inserts.
                string FromClause = "FROM RangeObs r JOIN Nodes n ON r.ObsUID = n.ObsUID " + joinBeaconVectorObs;

                // generate the where clauses and add them to the list (where the clause is null or empty don't add it)
                string WhereDateClause = GenerateTSQLWhereDateClause(DataLimits, "r", false);
                AddWhereClauseToList(ref WhereClauses, WhereDateClause);

                string WhereSrcClause = GetSelectedSources(Sources);
                AddWhereClauseToList(ref WhereClauses, WhereSrcClause);

                string WhereParentClause = GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauses, WhereParentClause);

                string WhereAssocClause = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauses, WhereAssocClause);

                // CumulativeDataCount is used only by this decimation clause.
                string WhereDecimationClause = GetDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref WhereClauses, WhereDecimationClause);

                // combine the where clauses from the list of clauses
                string WhereClause = this.GetWhereClauseFromList(WhereClauses);

                // generate the OrderBy clause based upon the user selection for the column name and direction
                string OrderBy = GetOrderBySQL(DataLimits, "r.");

                // Result shape: SET NOCOUNT ON SELECT, then TOP and the columns, FROM RangeObs r
                // JOIN Nodes n ... LEFT OUTER JOIN BeaconVectorObs b ..., then the where clause
                // and ORDER BY.
                SQLStatement = SETNOCOUNTON + SelectClause + FromClause + WhereClause + OrderBy;

            }
            catch (Exception ex)
            {
                // SQLStatement is assigned only on the last line of the try, so a failure discards
                // the partial text and "" is returned.
                WindowsEvent.Log(ex);
            }
            return SQLStatement;
        }

        #endregion

        #region Methods specific to SQLite

        /// <summary>
        /// Writes every RangeObs in bucket.DataBuffer through three reused parameterised commands
        /// on SQLiteCon inside SQLiteTrans. It does not commit, so the caller owns the transaction
        /// and decides whether to commit or roll back. Each observation gives one RangeObs row and
        /// one Nodes row, plus a BeaconVectorObs row when it carries a beacon vector. Any failure
        /// is traced and rethrown, so a normal return is always true, including for an empty
        /// buffer.
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            bool bSuccess = false;
            try
            {
                // we need a list of warnings (if any), but these are raise outside of the try/catch block
                List<string> danteWarnings = new List<string>();

                // The three commands share the instance's connection and are disposed together
                // once the buffer is written or an exception leaves the block.
                using (SQLiteCommand insert = new SQLiteCommand(SQLiteCon))
                {
                    using (SQLiteCommand insertDante = new SQLiteCommand(SQLiteCon))
                    {
                        using (SQLiteCommand insertBvo = new SQLiteCommand(SQLiteCon))
                        {
                            //----------------------
                            // Create the parameters
                            //----------------------
                            SQLiteParameter prmObsUID = CreateSQLiteParamWithValues(insert, "@ObsUID", DbType.Int64, false);
                            SQLiteParameter prmSourceUID = CreateSQLiteParamWithValues(insert, "@SourceUID", DbType.Int64, false);
                            SQLiteParameter prmSourceUIDType = CreateSQLiteParamWithValues(insert, "@SourceUIDType", DbType.Int64, false);
                            SQLiteParameter prmParentUID = CreateSQLiteParamWithValues(insert, "@ParentUID", DbType.Int64, false);
                            SQLiteParameter prmParentUIDType = CreateSQLiteParamWithValues(insert, "@ParentUIDType", DbType.Int64, false);
                            SQLiteParameter prmAssocUID = CreateSQLiteParamWithValues(insert, "@AssocUID", DbType.Int64, false);
                            SQLiteParameter prmTS = CreateSQLiteParamWithValues(insert, "@TimeStamp", DbType.DateTime2, false);
                            SQLiteParameter prmTSNanos = CreateSQLiteParamWithValues(insert, "@TimeStampNanoSeconds", DbType.Int64, false);
                            SQLiteParameter prmPtPTSNanos = CreateSQLiteParamWithValues(insert, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                            SQLiteParameter prmFixNumber = CreateSQLiteParamWithValues(insert, "@FixNumber", DbType.UInt32, false);
                            SQLiteParameter prmTravelTime = CreateSQLiteParamWithValues(insert, "@TravelTime", DbType.Int64, false);
                            SQLiteParameter prmTTValid = CreateSQLiteParamWithValues(insert, "@TravelTimeValid", DbType.Boolean, false);
                            SQLiteParameter prmSigLev = CreateSQLiteParamWithValues(insert, "@SignalLevel", DbType.Double, false);
                            SQLiteParameter prmSigNoise = CreateSQLiteParamWithValues(insert, "@SignalNoiseRatio", DbType.Double, false);
                            SQLiteParameter prmDopp = CreateSQLiteParamWithValues(insert, "@Doppler", DbType.Double, false);
                            SQLiteParameter prmPulse = CreateSQLiteParamWithValues(insert, "@PulseLength", DbType.Int64, false);
                            SQLiteParameter prmRangeSD = CreateSQLiteParamWithValues(insert, "@RangeSD", DbType.Int64, false);
                            SQLiteParameter prmObsCrossCorr = CreateSQLiteParamWithValues(insert, "@CrossCorrelation", DbType.Int32, false);
                            SQLiteParameter prmObsDecibel = CreateSQLiteParamWithValues(insert, "@DecibelVoltage", DbType.Int32, false);
                            SQLiteParameter prmObsIntLevel = CreateSQLiteParamWithValues(insert, "@InterferenceLevel", DbType.Int32, false);
                            SQLiteParameter prmObsTimeOfTx = CreateSQLiteParamWithValues(insert, "@TimeOfTransmission", DbType.Int64, false);

                            // attribute/parameter mapping at insert + bind parameters
                            insert.CommandText = "INSERT INTO RangeObs (" +
                              "ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, " +
                              "TimeStampNanoSeconds, PtpTimeStampNanoSeconds, " +
                              "FixNumber, TravelTime, TravelTimeValid, " +
                              "SignalLevel, SignalNoiseRatio, Doppler, " +
                              "PulseLength, RangeSD, CrossCorrelation, DecibelVoltage, InterferenceLevel, TimeOfTransmission) VALUES (" +
                              "@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, " +
                              "@TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, " +
                              "@FixNumber, @TravelTime, @TravelTimeValid, " +
                              "@SignalLevel, @SignalNoiseRatio, @Doppler, " +
                              "@PulseLength, @RangeSD, @CrossCorrelation, @DecibelVoltage, @InterferenceLevel, @TimeOfTransmission);";
                            // Enlisting in SQLiteTrans keeps every row of the bucket in one
                            // transaction, so a rollback by the caller removes the rows from all
                            // three tables together.
                            insert.Transaction = SQLiteTrans;

                            // bind parameter to parameter name
                            insert.Parameters.Add(prmObsUID);
                            insert.Parameters.Add(prmSourceUID);
                            insert.Parameters.Add(prmSourceUIDType);
                            insert.Parameters.Add(prmParentUID);
                            insert.Parameters.Add(prmParentUIDType);
                            insert.Parameters.Add(prmAssocUID);
                            insert.Parameters.Add(prmTS);
                            insert.Parameters.Add(prmTSNanos);
                            insert.Parameters.Add(prmPtPTSNanos);
                            insert.Parameters.Add(prmFixNumber);
                            insert.Parameters.Add(prmTravelTime);
                            insert.Parameters.Add(prmTTValid);
                            insert.Parameters.Add(prmSigLev);
                            insert.Parameters.Add(prmSigNoise);
                            insert.Parameters.Add(prmDopp);
                            insert.Parameters.Add(prmPulse);
                            insert.Parameters.Add(prmRangeSD);
                            insert.Parameters.Add(prmObsCrossCorr);
                            insert.Parameters.Add(prmObsDecibel);
                            insert.Parameters.Add(prmObsIntLevel);
                            insert.Parameters.Add(prmObsTimeOfTx);


                            // create the parameters for the node information insert
                            SQLiteParameter prmNObsUID = CreateSQLiteParamWithValues(insertDante, "@ObsUID", DbType.Int64, false);
                            SQLiteParameter prmNTS = CreateSQLiteParamWithValues(insertDante, "@TimeStamp", DbType.DateTime2, false);

                            SQLiteParameter prmN1ID = CreateSQLiteParamWithValues(insertDante, "@NodeID1", DbType.Int64, false);
                            SQLiteParameter prmN1IDType = CreateSQLiteParamWithValues(insertDante, "@NodeID1Type", DbType.Int64, false);
                            SQLiteParameter prmN1TAT = CreateSQLiteParamWithValues(insertDante, "@TAT1", DbType.Int64, false);
                            SQLiteParameter prmN1TxAssocID = CreateSQLiteParamWithValues(insertDante, "@TxAssocUID1", DbType.Int64, true);
                            SQLiteParameter prmN1RxAssocID = CreateSQLiteParamWithValues(insertDante, "@RxAssocUID1", DbType.Int64, true);

                            SQLiteParameter prmN2ID = CreateSQLiteParamWithValues(insertDante, "@NodeID2", DbType.Int64, true);
                            SQLiteParameter prmN2IDType = CreateSQLiteParamWithValues(insertDante, "@NodeID2Type", DbType.Int64, true);
                            SQLiteParameter prmN2TAT = CreateSQLiteParamWithValues(insertDante, "@TAT2", DbType.Int64, true);
                            SQLiteParameter prmN2TxAssocID = CreateSQLiteParamWithValues(insertDante, "@TxAssocUID2", DbType.Int64, true);
                            SQLiteParameter prmN2RxAssocID = CreateSQLiteParamWithValues(insertDante, "@RxAssocUID2", DbType.Int64, true);

                            SQLiteParameter prmN3ID = CreateSQLiteParamWithValues(insertDante, "@NodeID3", DbType.Int64, true);
                            SQLiteParameter prmN3IDType = CreateSQLiteParamWithValues(insertDante, "@NodeID3Type", DbType.Int64, true);
                            SQLiteParameter prmN3TAT = CreateSQLiteParamWithValues(insertDante, "@TAT3", DbType.Int64, true);
                            SQLiteParameter prmN3TxAssocID = CreateSQLiteParamWithValues(insertDante, "@TxAssocUID3", DbType.Int64, true);
                            SQLiteParameter prmN3RxAssocID = CreateSQLiteParamWithValues(insertDante, "@RxAssocUID3", DbType.Int64, true);

                            SQLiteParameter prmN4ID = CreateSQLiteParamWithValues(insertDante, "@NodeID4", DbType.Int64, true);
                            SQLiteParameter prmN4IDType = CreateSQLiteParamWithValues(insertDante, "@NodeID4Type", DbType.Int64, true);
                            SQLiteParameter prmN4TAT = CreateSQLiteParamWithValues(insertDante, "@TAT4", DbType.Int64, true);
                            SQLiteParameter prmN4TxAssocID = CreateSQLiteParamWithValues(insertDante, "@TxAssocUID4", DbType.Int64, true);
                            SQLiteParameter prmN4RxAssocID = CreateSQLiteParamWithValues(insertDante, "@RxAssocUID4", DbType.Int64, true);

                            // attribute/parameter mapping at insert + bind parameters
                            insertDante.CommandText = "INSERT INTO Nodes (" +
                              "ObsUID, TimeStamp, " +
                              "NodeID1, NodeID1Type, TAT1, TxAssocUID1, RxAssocUID1, " +
                              "NodeID2, NodeID2Type, TAT2, TxAssocUID2, RxAssocUID2, " +
                              "NodeID3, NodeID3Type, TAT3, TxAssocUID3, RxAssocUID3, " +
                              "NodeID4, NodeID4Type, TAT4, TxAssocUID4, RxAssocUID4) VALUES (" +
                              "@ObsUID, @TimeStamp, " +
                              "@NodeID1, @NodeID1Type, @TAT1, @TxAssocUID1, @RxAssocUID1, " +
                              "@NodeID2, @NodeID2Type, @TAT2, @TxAssocUID2, @RxAssocUID2, " +
                              "@NodeID3, @NodeID3Type, @TAT3, @TxAssocUID3, @RxAssocUID3, " +
                              "@NodeID4, @NodeID4Type, @TAT4, @TxAssocUID4, @RxAssocUID4);";
                            insertDante.Transaction = SQLiteTrans;

                            // bind parameter to parameter name (CreateSQLiteParamWithValues() does not add any params to the cmd object)
                            insertDante.Parameters.Add(prmNObsUID);
                            insertDante.Parameters.Add(prmNTS);

                            insertDante.Parameters.Add(prmN1ID);
                            insertDante.Parameters.Add(prmN1IDType);
                            insertDante.Parameters.Add(prmN1TAT);
                            insertDante.Parameters.Add(prmN1TxAssocID);
                            insertDante.Parameters.Add(prmN1RxAssocID);

                            insertDante.Parameters.Add(prmN2ID);
                            insertDante.Parameters.Add(prmN2IDType);
                            insertDante.Parameters.Add(prmN2TAT);
                            insertDante.Parameters.Add(prmN2TxAssocID);
                            insertDante.Parameters.Add(prmN2RxAssocID);

                            insertDante.Parameters.Add(prmN3ID);
                            insertDante.Parameters.Add(prmN3IDType);
                            insertDante.Parameters.Add(prmN3TAT);
                            insertDante.Parameters.Add(prmN3TxAssocID);
                            insertDante.Parameters.Add(prmN3RxAssocID);

                            insertDante.Parameters.Add(prmN4ID);
                            insertDante.Parameters.Add(prmN4IDType);
                            insertDante.Parameters.Add(prmN4TAT);
                            insertDante.Parameters.Add(prmN4TxAssocID);
                            insertDante.Parameters.Add(prmN4RxAssocID);

                            // create and initialise the parameters for the bvo insert
                            SQLiteParameter prmBvoObsId = CreateSQLiteParamWithValues(insertBvo, "@ObsUID", DbType.Int64, false);
                            SQLiteParameter prmBvoCC = CreateSQLiteParamWithValues(insertBvo, "@BvoCrossCorrelation", DbType.Int32, false);
                            SQLiteParameter prmBvoDB = CreateSQLiteParamWithValues(insertBvo, "@BvoDecibelVoltage", DbType.Int32, false);
                            SQLiteParameter prmBvoSignalNoise = CreateSQLiteParamWithValues(insertBvo, "@BvoSignalNoiseRatio", DbType.Double, false);
                            SQLiteParameter prmBvoInterLev = CreateSQLiteParamWithValues(insertBvo, "@BvoInterferenceLevel", DbType.Int32, false);
                            SQLiteParameter prmBvoKx = CreateSQLiteParamWithValues(insertBvo, "@BvoKx", DbType.Double, false);
                            SQLiteParameter prmBvoKy = CreateSQLiteParamWithValues(insertBvo, "@BvoKy", DbType.Double, false);
                            SQLiteParameter prmBvoKz = CreateSQLiteParamWithValues(insertBvo, "@BvoKz", DbType.Double, false);
                            SQLiteParameter prmBvoKxv = CreateSQLiteParamWithValues(insertBvo, "@BvoKxValid", DbType.Boolean, false);
                            SQLiteParameter prmBvoKyv = CreateSQLiteParamWithValues(insertBvo, "@BvoKyValid", DbType.Boolean, false);
                            SQLiteParameter prmBvoKzv = CreateSQLiteParamWithValues(insertBvo, "@BvoKzValid", DbType.Boolean, false);
                            SQLiteParameter prmBvoValid = CreateSQLiteParamWithValues(insertBvo, "@BvoValid", DbType.Boolean, false);
                            SQLiteParameter prmBvoFreq = CreateSQLiteParamWithValues(insertBvo, "@BvoFrequencyHz", DbType.Double, false);
                            SQLiteParameter prmBvoQBSum = CreateSQLiteParamWithValues(insertBvo, "@BvoQBSum", DbType.Double, false);
                            SQLiteParameter prmBvoGoodSamples = CreateSQLiteParamWithValues(insertBvo, "@BvoGoodSamples", DbType.Int16, false);
                            SQLiteParameter prmBvoDirectSD = CreateSQLiteParamWithValues(insertBvo, "@BvoDirectionSD", DbType.Double, false);
                            SQLiteParameter prmBvoSoundVel = CreateSQLiteParamWithValues(insertBvo, "@BvoSoundVelocity", DbType.Double, false);
                            SQLiteParameter prmbvoCal = CreateSQLiteParamWithValues(insertBvo, "@BvoCalibrated", DbType.Boolean, false);

                            // write-parameter-to-attribute mapping at insert + bind parameters
                            insertBvo.CommandText = "INSERT INTO BeaconVectorObs (" +
                              "ObsUID, BvoCrossCorrelation, BvoDecibelVoltage, BvoSignalNoiseRatio, BvoInterferenceLevel, " +
                              "BvoKx, BvoKy, BvoKz, BvoKxValid, BvoKyValid, BvoKzValid, BvoValid, " +
                              "BvoFrequencyHz, BvoQBSum, BvoGoodSamples, BvoDirectionSD, " +
                              "BvoSoundVelocity, BvoCalibrated) VALUES (" +
                              "@ObsUID, @BvoCrossCorrelation, @BvoDecibelVoltage, @BvoSignalNoiseRatio, @BvoInterferenceLevel, " +
                              "@BvoKx, @BvoKy, @BvoKz, @BvoKxValid, @BvoKyValid, @BvoKzValid, @BvoValid, " +
                              "@BvoFrequencyHz, @BvoQBSum, @BvoGoodSamples, @BvoDirectionSD, " +
                              "@BvoSoundVelocity, @BvoCalibrated);";
                            // Same transaction as the other two commands, so beacon vector rows
                            // commit or roll back together with their observation.
                            insertBvo.Transaction = SQLiteTrans;

                            // bind parameter to parameter name
                            insertBvo.Parameters.Add(prmBvoObsId);
                            insertBvo.Parameters.Add(prmBvoCC);
                            insertBvo.Parameters.Add(prmBvoDB);
                            insertBvo.Parameters.Add(prmBvoSignalNoise);
                            insertBvo.Parameters.Add(prmBvoInterLev);
                            insertBvo.Parameters.Add(prmBvoKx);
                            insertBvo.Parameters.Add(prmBvoKy);
                            insertBvo.Parameters.Add(prmBvoKz);
                            insertBvo.Parameters.Add(prmBvoKxv);
                            insertBvo.Parameters.Add(prmBvoKyv);
                            insertBvo.Parameters.Add(prmBvoKzv);
                            insertBvo.Parameters.Add(prmBvoValid);
                            insertBvo.Parameters.Add(prmBvoFreq);
                            insertBvo.Parameters.Add(prmBvoQBSum);
                            insertBvo.Parameters.Add(prmBvoGoodSamples);
                            insertBvo.Parameters.Add(prmBvoDirectSD);
                            insertBvo.Parameters.Add(prmBvoSoundVel);
                            insertBvo.Parameters.Add(prmbvoCal);


                            //----------------------
                            // Assign the values to 
                            // the parameters
                            //----------------------
                            foreach (RangeObs obs in bucket.DataBuffer)
                            {
                                // The foreach casts each buffer item to RangeObs, so any other
                                // item type throws InvalidCastException. That reaches the catch
                                // and is rethrown, with the earlier rows already executed inside
                                // the transaction.
                                prmObsUID.Value = ExtractUIDValueNoNulls(obs.ObsUID);
                                prmSourceUID.Value = ExtractUIDValueNoNulls(obs.SourceUID);
                                prmSourceUIDType.Value = ExtractUIDTypeNoNulls(obs.SourceUID);
                                // Parent and association may be absent, so their extractors allow
                                // nulls, while ObsUID and SourceUID go through the no-null
                                // variants.
                                prmParentUID.Value = ExtractUIDValueAllowingNulls(obs.ParentUID);
                                prmParentUIDType.Value = ExtractUIDTypeAllowingNulls(obs.ParentUID);
                                prmAssocUID.Value = ExtractUIDValueAllowingNulls(obs.AssocUID);
                                prmTSNanos.Value = obs.TimeStamp.Ticks;
                                prmFixNumber.Value = obs.FixNumber;
                                prmTravelTime.Value = obs.TravelTime.Ticks;
                                prmTTValid.Value = obs.TravelTimeValid;
                                // Each double passes through ExtractDoubleNoNulls with a label,
                                // which may add an entry to danteWarnings for the bounds-alarm
                                // check after the loop.
                                prmSigLev.Value = ExtractDoubleNoNulls(obs.SignalLevel, "SignalLevel", danteWarnings);
                                prmSigNoise.Value = ExtractDoubleNoNulls(obs.SignalNoiseRatio, "SignalNoiseRatio", danteWarnings);
                                prmDopp.Value = ExtractDoubleNoNulls(obs.Doppler, "Doppler", danteWarnings);
                                prmPulse.Value = obs.PulseLength.Ticks;
                                prmRangeSD.Value = obs.RangeSD.Ticks;
                                prmObsCrossCorr.Value = obs.Diagnostics.CrossCorrelationValue;
                                prmObsDecibel.Value = obs.Diagnostics.AmplitudeValue;
                                prmObsIntLevel.Value = obs.Diagnostics.InterferenceLevelValue;
                                // Written as ticks; the SQLite reader treats a stored 0 as no
                                // transmission time.
                                prmObsTimeOfTx.Value = obs.TimeOfTransmission.Ticks;

                                prmNObsUID.Value = ExtractUIDValueNoNulls(obs.ObsUID);
                                ResetNodeParameters(insertDante);

                                // i is the zero-based node index and j its one-based slot number.
                                // The loop handles at most four nodes, because a fifth would ask
                                // for position 22 of a 22-parameter collection and throw.
                                for (int i = 0, j = 1; i < obs.Nodes.Count; i++, j++)
                                {
                                    INode p = obs.Nodes[i];
                                    if (p != null)
                                    {
                                        // Worked example: i = 2 gives idx 12, so positions 12 to
                                        // 16 are @NodeID3, @NodeID3Type, @TAT3, @TxAssocUID3 and
                                        // @RxAssocUID3.
                                        int idx = (i * 5) + 2;
                                        SQLiteParameter paraNodeID = (SQLiteParameter)insertDante.Parameters[idx];
                                        SQLiteParameter paraNodeIDType = (SQLiteParameter)insertDante.Parameters[idx + 1];
                                        SQLiteParameter paraTAT = (SQLiteParameter)insertDante.Parameters[idx + 2];
                                        SQLiteParameter paraTxAssocID = (SQLiteParameter)insertDante.Parameters[idx + 3];
                                        SQLiteParameter paraRxAssocID = (SQLiteParameter)insertDante.Parameters[idx + 4];

                                        // Each parameter found by position is checked against the
                                        // expected name for slot j before it is set. On a mismatch
                                        // the ID and type are written as -1, while TAT and the
                                        // associations are simply not set.
                                        String aName = String.Format("@NodeID{0}", j.ToString());
                                        if ((paraNodeID != null) && (String.Compare(aName, paraNodeID.ParameterName, StringComparison.Ordinal) == 0))
                                        {
                                            paraNodeID.Value = p.NodeID.Value;
                                        }
                                        else
                                        {
                                            paraNodeID.Value = -1;
                                        }
                                        aName = String.Format("@NodeID{0}Type", j.ToString());
                                        if ((paraNodeIDType != null) && (String.Compare(aName, paraNodeIDType.ParameterName, StringComparison.Ordinal) == 0))
                                        {
                                            // The type column holds the node ID's
                                            // GetStaticHashCode; the read queries in this class do
                                            // not select the type columns.
                                            paraNodeIDType.Value = p.NodeID.GetStaticHashCode();
                                        }
                                        else
                                        {
                                            paraNodeIDType.Value = -1;
                                        }
                                        aName = String.Format("@TAT{0}", j.ToString());
                                        if ((paraTAT != null) && (String.Compare(aName, paraTAT.ParameterName, StringComparison.Ordinal) == 0))
                                        {
                                            paraTAT.Value = p.TurnAroundTime.Ticks;
                                        }
                                        aName = String.Format("@TxAssocUID{0}", j.ToString());
                                        // Association IDs are written only when the node has one.
                                        if ((paraTxAssocID != null) && (String.Compare(aName, paraTxAssocID.ParameterName, StringComparison.Ordinal) == 0) && (p.TxAssocID != null))
                                        {
                                            paraTxAssocID.Value = p.TxAssocID.Value;
                                        }
                                        aName = String.Format("@RxAssocUID{0}", j.ToString());
                                        if ((paraRxAssocID != null) && (String.Compare(aName, paraRxAssocID.ParameterName, StringComparison.Ordinal) == 0) && (p.RxAssocID != null))
                                        {
                                            paraRxAssocID.Value = p.RxAssocID.Value;
                                        }
                                    }
                                }
                                // there is potentially a Bvo here, if there is then insert it.
                                if (obs.BeaconVectorObs != null)
                                {
                                    // Beacon parameter values are filled only for observations
                                    // that carry a beacon vector, and the matching insert below is
                                    // gated on the same test.
                                    prmBvoObsId.Value = ExtractUIDValueNoNulls(obs.ObsUID);
                                    prmBvoCC.Value = obs.BeaconVectorObs.Diagnostics.CrossCorrelationValue;
                                    prmBvoDB.Value = obs.BeaconVectorObs.Diagnostics.AmplitudeValue;
                                    prmBvoSignalNoise.Value = ExtractDoubleNoNulls(obs.BeaconVectorObs.Diagnostics.SignalToNoiseValue, "BeaconVectorObs.SignalNoiseRatio", danteWarnings);
                                    prmBvoInterLev.Value = obs.BeaconVectorObs.Diagnostics.InterferenceLevelValue;
                                    prmBvoKx.Value = ExtractDoubleNoNulls(obs.BeaconVectorObs.Vector.Jx, "BeaconVectorObs.Jx", danteWarnings);
                                    prmBvoKy.Value = ExtractDoubleNoNulls(obs.BeaconVectorObs.Vector.Jy, "BeaconVectorObs.Jy", danteWarnings);
                                    prmBvoKz.Value = ExtractDoubleNoNulls(obs.BeaconVectorObs.Vector.Jz, "BeaconVectorObs.Jz", danteWarnings);
                                    // The length checks allow a ValidArray with fewer than three
                                    // entries; each flag is written only when its index exists.
                                    if (obs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 1)
                                    {
                                        prmBvoKxv.Value = obs.BeaconVectorObs.Vector.JxJyJz.ValidArray[0];
                                    }
                                    if (obs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 2)
                                    {
                                        prmBvoKyv.Value = obs.BeaconVectorObs.Vector.JxJyJz.ValidArray[1];
                                    }
                                    if (obs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 3)
                                    {
                                        prmBvoKzv.Value = obs.BeaconVectorObs.Vector.JxJyJz.ValidArray[2];
                                    }
                                    prmBvoValid.Value = obs.BeaconVectorObs.Vector.JxJyValid;
                                    prmBvoFreq.Value = ExtractDoubleNoNulls(obs.BeaconVectorObs.Vector.FrequencyHz, "BeaconVectorObs.FrequencyHz", danteWarnings);
                                    prmBvoQBSum.Value = ExtractDoubleNoNulls(obs.BeaconVectorObs.Vector.QJSum, "BeaconVectorObs.QBSum", danteWarnings);
                                    prmBvoGoodSamples.Value = obs.BeaconVectorObs.Vector.GoodSamples;
                                    prmBvoDirectSD.Value = ExtractDoubleNoNulls(obs.BeaconVectorObs.Vector.DirectionSD, "BeaconVectorObs.DirectionSD", danteWarnings);
                                    prmBvoSoundVel.Value = ExtractDoubleNoNulls(obs.BeaconVectorObs.SoundVelocity, "BeaconVectorObs.SoundVelocity", danteWarnings);
                                    prmbvoCal.Value = obs.BeaconVectorObs.Calibrated;
                                }
                                // Within the transaction the order is RangeObs, then Nodes, then
                                // BeaconVectorObs, all keyed by the same ObsUID that the read
                                // queries join on.
                                insert.ExecuteNonQuery();
                                insertDante.ExecuteNonQuery();

                                if (obs.BeaconVectorObs != null)
                                {
                                    insertBvo.ExecuteNonQuery();
                                }
                            }
                            // Reached only after every item ran without throwing; the bounds-alarm
                            // check after the using blocks runs only on this path, with the
                            // warnings gathered across the whole bucket.
                            bSuccess = true;
                        }
                    }
                }

                // Register alarms to be checked for this data bucket
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, danteWarnings);
            }
            catch (Exception ex)
            {
                // The exception is written to the trace output and rethrown, so callers see the
                // failure as an exception and never receive false from this method.
                bSuccess = false;
                Trace.WriteLine(ex.ToString());
                throw ex;
            }
            return bSuccess;
        }

        /// <summary>
        /// Follows ReadSQLServerData for SQLite, with the same buffering, push and counting rules,
        /// but uses the ExtractSQLite helpers and does not read SurfaceSV or ColumnSV. The
        /// connection comes from GetConnection in read-only mode. It is stored in the SQLiteCon
        /// field that SQLiteBulkInsert also uses, and it is disposed when the using block ends.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            //---------------------------------------------------------------------
            // Method to read data from a SQLite repository
            //
            // Data is returned either via the RxDataHandler event or via the
            // RetrievedData variable, depending upon the specified RetMethod
            //---------------------------------------------------------------------
            int numRetrieved = 0;
            int numAlreadyRetrieved = 0;
            if (RetrievedData != null) { numAlreadyRetrieved = RetrievedData.Count; }
            try
            {
                using (SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if ((SQLiteCon != null) && (SQLiteCmd != null))
                    {
                        SQLiteCmd.CommandType = System.Data.CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> pushedObsTypes = new List<DataItemType>();
                        pushedObsTypes.Add(DataItemType.RangeObs);

                        // No CommandTimeout is set here, unlike the SQL Server path.
                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        // With no rows RetrievedData may stay null, and the final push below still
                        // passes it on.
                        if (SQLiteReader.HasRows == true)
                        {
                            if (RetrievedData == null) { RetrievedData = new List<ILoggerDataItem>(); }

                            //Get metadata and data indxed by the column names for all fields
                            Dictionary<string, string> columnInfo = GetRetrievedSQLiteDataColumnInfo();

                            //generate an empty one so we dont re-create it every loop
                            DataItem sourceData = new DataItem();
                            CommonTime retrievedTimeStamp = CommonTime.MinValue;

                            while (SQLiteReader.Read() == true)
                            {
                                // Fills the reused sourceData from the current row and, as the SQL
                                // Server helper does, returns the row's record time.
                                ExtractSQLiteRecordsDataItem(sourceData, bReducedSet, columnInfo, out retrievedTimeStamp);
                                try
                                {
                                    long TravelTimeTicks = ExtractSQLiteRecordsDataValue("TravelTime", (long)0, bReducedSet, columnInfo);
                                    bool TravelTimeValid = ExtractSQLiteRecordsDataValue("TravelTimeValid", false, bReducedSet, columnInfo);
                                    double SignalLevel = ExtractSQLiteRecordsDataValue("SignalLevel", (double)0, bReducedSet, columnInfo);
                                    double SignalNoiseRatio = ExtractSQLiteRecordsDataValue("SignalNoiseRatio", (double)0, bReducedSet, columnInfo);
                                    double Doppler = ExtractSQLiteRecordsDataValue("Doppler", (double)0, bReducedSet, columnInfo);
                                    long PulseLengthTicks = ExtractSQLiteRecordsDataValue("PulseLength", (long)0, bReducedSet, columnInfo);
                                    long RangeSDTicks = ExtractSQLiteRecordsDataValue("RangeSD", (long)0, bReducedSet, columnInfo);
                                    int CrossCorrelation = ExtractSQLiteRecordsDataValue("CrossCorrelation", (int)0, bReducedSet, columnInfo);
                                    int DecibelVoltage = ExtractSQLiteRecordsDataValue("DecibelVoltage", (int)0, bReducedSet, columnInfo);
                                    int InterferenceLevel = ExtractSQLiteRecordsDataValue("InterferenceLevel", (int)0, bReducedSet, columnInfo);
                                    // Same fallbacks as the SQL Server path; a missing
                                    // TimeOfTransmission ends up as 0 and is skipped when the
                                    // observation is assembled.
                                    long TimeOfTransmissionTicks = ExtractSQLiteRecordsDataValue("TimeOfTransmission", (long)0, bReducedSet, columnInfo);

                                    TimeSpan TravelTime = new TimeSpan(TravelTimeTicks);
                                    TimeSpan PulseLength = new TimeSpan(PulseLengthTicks);
                                    TimeSpan RangeSD = new TimeSpan(RangeSDTicks);

                                    // Slot order 1-4 must match across IDs, turnaround times and
                                    // associations, because the constructor takes them slot by
                                    // slot.
                                    List<DeviceUID> NodeIDs = new List<DeviceUID>();
                                    NodeIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID1", bReducedSet, columnInfo));
                                    NodeIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID2", bReducedSet, columnInfo));
                                    NodeIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID3", bReducedSet, columnInfo));
                                    NodeIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID4", bReducedSet, columnInfo));

                                    List<TimeSpan> TurnAroundTimes = new List<TimeSpan>();
                                    TurnAroundTimes.Add(ExtractSQLiteNullableTimeSpan("TAT1", bReducedSet, columnInfo));
                                    TurnAroundTimes.Add(ExtractSQLiteNullableTimeSpan("TAT2", bReducedSet, columnInfo));
                                    TurnAroundTimes.Add(ExtractSQLiteNullableTimeSpan("TAT3", bReducedSet, columnInfo));
                                    TurnAroundTimes.Add(ExtractSQLiteNullableTimeSpan("TAT4", bReducedSet, columnInfo));

                                    List<AssociationUID> TxAssociationUIDs = new List<AssociationUID>();
                                    TxAssociationUIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID1", bReducedSet, columnInfo));
                                    TxAssociationUIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID2", bReducedSet, columnInfo));
                                    TxAssociationUIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID3", bReducedSet, columnInfo));
                                    TxAssociationUIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID4", bReducedSet, columnInfo));

                                    List<AssociationUID> RxAssociationUIDs = new List<AssociationUID>();
                                    RxAssociationUIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID1", bReducedSet, columnInfo));
                                    RxAssociationUIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID2", bReducedSet, columnInfo));
                                    RxAssociationUIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID3", bReducedSet, columnInfo));
                                    RxAssociationUIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID4", bReducedSet, columnInfo));

                                    // retrieve the BeaconVectorObs associated with this RangeObs (NOTE: might not be present)
                                    int BvoCrossCorrelation = ExtractSQLiteRecordsDataValue("BvoCrossCorrelation", (int)0, bReducedSet, columnInfo);
                                    int BvoDecibelVoltage = ExtractSQLiteRecordsDataValue("BvoDecibelVoltage", (int)0, bReducedSet, columnInfo);
                                    double BvoSignalNoiseRatio = ExtractSQLiteRecordsDataValue("BvoSignalNoiseRatio", double.NaN, bReducedSet, columnInfo);
                                    int BvoInterferenceLevel = ExtractSQLiteRecordsDataValue("BvoInterferenceLevel", (int)0, bReducedSet, columnInfo);
                                    double BvoKx = ExtractSQLiteRecordsDataValue("BvoKx", double.NaN, bReducedSet, columnInfo);
                                    double BvoKy = ExtractSQLiteRecordsDataValue("BvoKy", double.NaN, bReducedSet, columnInfo);
                                    double BvoKz = ExtractSQLiteRecordsDataValue("BvoKz", double.NaN, bReducedSet, columnInfo);
                                    bool BvoKxValid = ExtractSQLiteRecordsDataValue("BvoKxValid", false, bReducedSet, columnInfo);
                                    bool BvoKyValid = ExtractSQLiteRecordsDataValue("BvoKyValid", false, bReducedSet, columnInfo);
                                    bool BvoKzValid = ExtractSQLiteRecordsDataValue("BvoKzValid", false, bReducedSet, columnInfo);
                                    bool BvoValid = ExtractSQLiteRecordsDataValue("BvoValid", false, bReducedSet, columnInfo);
                                    double BvoFrequencyHz = ExtractSQLiteRecordsDataValue("BvoFrequencyHz", double.NaN, bReducedSet, columnInfo);
                                    double BvoQBSum = ExtractSQLiteRecordsDataValue("BvoQBSum", double.NaN, bReducedSet, columnInfo);
                                    int BvoGoodSamples = ExtractSQLiteRecordsDataValue("BvoGoodSamples", (System.Byte)0, bReducedSet, columnInfo);
                                    double BvoDirectionSD = ExtractSQLiteRecordsDataValue("BvoDirectionSD", double.NaN, bReducedSet, columnInfo);
                                    double BvoSoundVelocity = ExtractSQLiteRecordsDataValue("BvoSoundVelocity", double.NaN, bReducedSet, columnInfo);
                                    bool BvoCalibrated = ExtractSQLiteRecordsDataValue("BvoCalibrated", false, bReducedSet, columnInfo);

                                    BeaconVectorObs BvObs = null;
                                    // Any real signal-to-noise ratio, including 0, creates a
                                    // beacon vector.
                                    if (double.IsNaN(BvoSignalNoiseRatio) == false)  // use BvoSignalNoiseRatio to see if a BV was recovered
                                    {
                                        // this has been mostly copied from LoggerDataItemLog (see doxygen notes)
                                        BvObs = new BeaconVectorObs();
                                        BvObs.Diagnostics.CrossCorrelationValue = BvoCrossCorrelation;
                                        BvObs.Diagnostics.SignalToNoiseValue = BvoSignalNoiseRatio;
                                        BvObs.Diagnostics.AmplitudeValue = BvoDecibelVoltage;
                                        BvObs.Diagnostics.InterferenceLevelValue = BvoInterferenceLevel;
                                        BvObs.Vector.TimeStamp = sourceData.TimeStamp;
                                        BvObs.Vector.Jx = BvoKx;
                                        BvObs.Vector.Jy = BvoKy;
                                        BvObs.Vector.Jz = BvoKz;
                                        BvObs.Vector.JxJyJz.ValidArray[0] = BvoKxValid;
                                        BvObs.Vector.JxJyJz.ValidArray[1] = BvoKyValid;
                                        BvObs.Vector.JxJyJz.ValidArray[2] = BvoKzValid;
                                        BvObs.Vector.JxJyValid = BvoValid;
                                        BvObs.Vector.FrequencyHz = BvoFrequencyHz;
                                        BvObs.Vector.QJSum = BvoQBSum;
                                        BvObs.Vector.GoodSamples = BvoGoodSamples;
                                        BvObs.Vector.DirectionSD = BvoDirectionSD;
                                        BvObs.SoundVelocity = BvoSoundVelocity;
                                        BvObs.Calibrated = BvoCalibrated;
                                    }
                                    // create the RangeObs, using values retrieved above
                                    RangeObsUID obsUID1 = null;
                                    // A NULL ObsUID gets a new RangeObsUID from the parameterless
                                    // constructor.
                                    if (sourceData.ObsUID != null)
                                    {
                                        obsUID1 = new RangeObsUID(sourceData.ObsUID.Value);
                                    }
                                    else
                                    {
                                        obsUID1 = new RangeObsUID();
                                    }

                                    RangeObs retrieved = new RangeObs(obsUID1,
                                                                sourceData.SourceUID, sourceData.ParentUID, sourceData.AssocUID,
                                                                sourceData.TimeStamp, TravelTime, TravelTimeValid, SignalLevel,
                                                                SignalNoiseRatio, Doppler, PulseLength, RangeSD,
                                                                NodeIDs[0], TurnAroundTimes[0],
                                                                TxAssociationUIDs[0], RxAssociationUIDs[0],
                                                                NodeIDs[1], TurnAroundTimes[1],
                                                                TxAssociationUIDs[1], RxAssociationUIDs[1],
                                                                NodeIDs[2], TurnAroundTimes[2],
                                                                TxAssociationUIDs[2], RxAssociationUIDs[2],
                                                                NodeIDs[3], TurnAroundTimes[3],
                                                                TxAssociationUIDs[3], RxAssociationUIDs[3], 0);
                                    if (retrieved != null)
                                    {
                                        // Sets the same fields after construction as the SQL
                                        // Server path, except the two sound velocities.
                                        retrieved.FixNumber = sourceData.FixNumber;
                                        retrieved.CrossCorrelationValue = CrossCorrelation;
                                        retrieved.AmplitudeValue = DecibelVoltage;
                                        retrieved.InterferenceLevelValue = InterferenceLevel;
                                        retrieved.BeaconVectorObs = BvObs;
                                        if (TimeOfTransmissionTicks != 0)
                                        {
                                            retrieved.TimeOfTransmission = new InstrumentTime(TimeOfTransmissionTicks, retrieved.TimeStamp.Originator);
                                        }
                                        RetrievedData.Add((ILoggerDataItem)new LoggerDataItem(retrieved, retrievedTimeStamp));
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[ROL] Unexpected exception thrown when extracting obs data.", 51569);
                                }
                                // Once the buffer is full (when pushing), pass the data to the SubscribeTo Event and clear the buffer
                                if ((this.RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, pushedObsTypes, false));
                                    numRetrieved = numRetrieved + (RetrievedData.Count - numAlreadyRetrieved);
                                    RetrievedData = new List<ILoggerDataItem>();
                                    numAlreadyRetrieved = 0;
                                }
                            }
                        }
                        SQLiteReader.Close();

                        // We've reached the end of the last repostiory - push any remaining data to the SubscribeTo event
                        if (this.RxDataHandler != null)
                        {
                            // Non-final repositories leave their tail in RetrievedData for the
                            // caller's next call, where it counts as already retrieved.
                            if (bLastRepository == true)
                            {
                                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, pushedObsTypes, true));
                            }
                            if (RetrievedData != null)
                            {
                                numRetrieved = numRetrieved + (RetrievedData.Count - numAlreadyRetrieved);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[ROL] Unexpected exception thrown when reading data.", 51570);
            }

            return numRetrieved;
        }

        /// <summary>
        /// SQLite counterpart of GenerateTSQLStatement: it has no SET NOCOUNT ON and no TOP, puts a
        /// LIMIT clause at the end instead, and always uses the TimeStamp, TimeStampNanoSeconds and
        /// PtpTimeStampNanoSeconds columns that SQLiteBulkInsert writes.
        /// </summary>
        private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            //-----------------------------------------------------------------
            // When executed, returns TimeStamp, SourceUID and datastructures
            // of all Range Observations
            //-----------------------------------------------------------------
            String SQLStatement = "";
            try
            {
                List<string> WhereClauses = new List<string>();

                // generate the LIMIT string (option to return the first N results)
                String Limit = GetLIMIT(DataLimits);

                // specifiy the columns to extract (or leave blank to extract all):
                string SQLiteColumnSQL = "";
                if (DataLimits.Fields == null)
                {
                    string strFixNumber = "";
                    string BvoTestColumns = "";
                    string BvoSelectColumns = "";
                    string TimeOfTransmission = "";

                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        strFixNumber = " r.[FixNumber],";
                    }
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        BvoTestColumns = ", b.BvoCrossCorrelation, b.BvoDecibelVoltage, b.BvoSignalNoiseRatio, " +
                          "b.BvoInterferenceLevel, b.BvoKx, b.BvoKy, b.BvoKz, " +
                          "b.BvoKxValid, b.BvoKyValid, b.BvoKzValid, b.BvoValid, " +
                          "b.BvoFrequencyHz, b.BvoQBSum, b.BvoGoodSamples, " +
                          "b.BvoDirectionSD, b.BvoSoundVelocity, b.BvoCalibrated ";
                        BvoSelectColumns =
                          " r.CrossCorrelation, r.DecibelVoltage, r.InterferenceLevel,";
                    }

                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.20", DataLimits.SchemaVersion) >= 0)
                    {
                        TimeOfTransmission = " r.TimeOfTransmission, ";
                    }

                    SQLiteColumnSQL =
                        " r.ObsUID, r.SourceUID, r.SourceUIDType, r.ParentUID, r.ParentUIDType, r.AssocUID, " +
                        " r.[TimeStamp], r.[TimeStampNanoSeconds], r.[PtpTimeStampNanoSeconds]," +
                        strFixNumber +
                        " r.TravelTime, r.TravelTimeValid, r.SignalLevel, r.SignalNoiseRatio, r.Doppler, " +
                        " r.PulseLength, r.RangeSD," + BvoSelectColumns + TimeOfTransmission + "" +
                        " n.NodeID1, n.TAT1, n.TxAssocUID1, n.RxAssocUID1, " +
                        " n.NodeID2, n.TAT2, n.TxAssocUID2, n.RxAssocUID2, " +
                        " n.NodeID3, n.TAT3, n.TxAssocUID3, n.RxAssocUID3, " +
                        " n.NodeID4, n.TAT4, n.TxAssocUID4, n.RxAssocUID4 " + BvoTestColumns;
                }
                else
                {
                    SQLiteColumnSQL = GetSelectedColumnsSQL(DataLimits);
                }

                // generate the string to join the BVO table if version=1.00.00.19
                string joinBeaconVectorObs = "";
                if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                {
                    joinBeaconVectorObs = "LEFT OUTER JOIN BeaconVectorObs b ON r.ObsUID = b.ObsUID ";
                }

                // generate the below-specified selects
                string SelectClause = "SELECT " + SQLiteColumnSQL;
                // The inner join drops observations that have no Nodes row; the bulk insert writes
                // one for each observation.
                string FromClause = "FROM RangeObs r JOIN Nodes n ON r.ObsUID = n.ObsUID " + joinBeaconVectorObs;

                // generate the where clauses and add them to the list (where the clause is null or empty don't add it)
                string WhereDateClause = GenerateSQLiteWhereDateClause(DataLimits, "r");
                AddWhereClauseToList(ref WhereClauses, WhereDateClause);

                string WhereSrcClause = GetSelectedSources(Sources);
                AddWhereClauseToList(ref WhereClauses, WhereSrcClause);

                string WhereParentClause = GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauses, WhereParentClause);

                string WhereAssocClause = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauses, WhereAssocClause);

                string WhereDecimationClause = GetDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref WhereClauses, WhereDecimationClause);

                // combine the where clauses from the list of clauses
                string WhereClause = this.GetWhereClauseFromList(WhereClauses);

                // generate the OrderBy clause based upon the user selection for the column name and direction
                string OrderBy = GetOrderBySQL(DataLimits, "r.");

                // SQLite requires LIMIT after ORDER BY, so it goes last, joined with a single
                // space.
                SQLStatement = SelectClause + FromClause + WhereClause + OrderBy + " " + Limit;

            }
            catch (Exception ex)
            {
                // Returns "" on failure, as the T-SQL builder does.
                WindowsEvent.Log(ex);
            }
            return SQLStatement;
        }

        #endregion

        #endregion

    }
}
