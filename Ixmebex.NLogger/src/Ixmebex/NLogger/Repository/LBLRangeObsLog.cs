/*
 * Reads and writes LBL range observations, each stored across the LBLRangeObs, RangeObs and Nodes
 * tables, with an optional BeaconVectorObs row. A read takes two steps in order. First,
 * GenerateSQLStatement builds a query in the right dialect, with date, source, parent, association
 * and decimation filters. Then ReadData runs that query, builds one LBLRangeObs wrapping a
 * RangeObs for each row, and sends full buffers to RxDataHandler subscribers. SQLiteBulkInsert
 * writes a bucket by refilling three parameterised INSERT commands for each observation inside the
 * shared SQLite transaction. Both readers share the same ref result list, buffering and counting
 * rules.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using System.Collections.Generic;
using System.Data.SQLite;
using System;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Helpers;
using System.Data;
using System.Diagnostics;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Serialisable logger for LBL range observations. Every public entry point first branches on
    /// RepositoryType, so SQL Server and SQLite each have their own query, read and write code. Any
    /// repository type other than those two gets an empty query string and a record count of zero.
    /// </summary>
    [Serializable()]
    class LBLRangeObsLog : DataItemLog
    {
       
       /// <summary>
       /// Constructor used for reading from a repository. A non-null handler is subscribed to
       /// RxDataHandler, which both readers fire with each full buffer and with the final batch. A
       /// null handler adds no subscription.
       /// </summary>
       public LBLRangeObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            if (receivedDataHandler != null)
            {
                this.RxDataHandler.SubscribeTo(receivedDataHandler, 0);
            }
        }

        /// <summary>
        /// Constructor for the write path. The open SQLite connection and transaction go to the
        /// base class. SQLiteBulkInsert builds its commands on SQLiteCon and enlists them in
        /// SQLiteTrans. Nothing in this class commits, rolls back or disposes them.
        /// </summary>
        public LBLRangeObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        /// <summary>
        /// Chooses the reader that matches the repository type. RetrievedData is passed by ref
        /// because a reader may replace it with a new list after each buffer flush, so the caller
        /// ends up holding only the unflushed tail. Any exception that escapes a reader is logged
        /// with event 51528, and the method then returns 0.
        /// </summary>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nRecordCount = 0;

            try
            {
                if (this.RepositoryType == eRepositoryType.SQLServer)
                {
                    nRecordCount = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (this.RepositoryType == eRepositoryType.SQLite)
                {
                    nRecordCount = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LROL] Unexpected exception thrown when reading data.", 51528);
            }

            // Stays 0 for repository types other than SQL Server and SQLite, and when a reader
            // throws before it returns its total.
            return nRecordCount;
        }

        /// <summary>
        /// Builds the read query in the repository's dialect; the caller passes the returned text
        /// on to ReadData. CumulativeDataCount only shifts the decimation phase. An empty string
        /// comes back for other repository types, or when building fails and the exception has been
        /// logged.
        /// </summary>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = "";

            try
            {
                if (this.RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
                else if (this.RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return sSQL;
        }

        /// <summary>
        /// The counting query is delegated to the base overload, with LBLRangeObs as the table name
        /// and the same source, parent, association and limit filters.
        /// </summary>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            return GenerateCountSQLStatement("LBLRangeObs", Sources, Parents, Associations, DataLimits);
        }

        /// <summary>
        /// Returns a WHERE fragment that keeps one record in every OrderOfDecimation, chosen by
        /// RecordUID offset by the running count. The fragment uses the alias l, so both statement
        /// builders must alias LBLRangeObs as l. Null limits, or an order of 0 or 1, return an
        /// empty string.
        /// </summary>
        private string GetLBLRgeDecimation(IReadDataLimits DataLimits, int nCumulativeDataCount)
        {
            string sDecimationSQL = "";
            try
            {
                // Cumulative Range Decimation can be done in the actual SQL, so this is appended to the WHERE Clause ...
                if (DataLimits != null && DataLimits.OrderOfDecimation > 1)
                {
                    // Placeholder {0} is the decimation order and {1} is the cumulative count. For
                    // example, order 5 and count 3 give (((3 + l.RecordUID) % 5) = 0), which keeps
                    // RecordUID 2, 7, 12 and so on. With count 0 it keeps 5, 10, 15.
                    sDecimationSQL = String.Format("((({1} + l.RecordUID) % {0}) = 0) ", DataLimits.OrderOfDecimation.ToString(), nCumulativeDataCount.ToString());
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            // An empty string is returned both when no decimation is asked for and when building
            // the fragment throws.
            return sDecimationSQL;
        }

        /// <summary>
        /// Runs sSQL on a new SqlConnection and turns each row into an LBLRangeObs wrapped in a
        /// LoggerDataItem. The returned total counts only rows added during this call, because
        /// nRetrievedCount records how many items the caller's list already held. The connection is
        /// stored in the Connection field and disposed by the using block, so Connection, Command
        /// and Reader hold the state of the latest read.
        /// </summary>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalRecords = 0;
            int nRetrievedCount = 0;

            // Items already in a caller-supplied list set the starting offset, so they are
            // subtracted from the tally. A null list starts the offset at zero.
            if (RetrievedData != null)
            {
                nRetrievedCount = RetrievedData.Count;
            }

            try
            {
                using (this.Connection = new System.Data.SqlClient.SqlConnection(this.ConnectionString))
                {
                    this.Command = new System.Data.SqlClient.SqlCommand();
                    if (this.Connection != null && this.Command != null)
                    {
                        this.Command.Connection = this.Connection;
                        this.Command.CommandType = CommandType.Text;
                        this.Command.CommandText = sSQL;
                        this.Command.CommandTimeout = 60;  // number of seconds .. if 0 -> forever!
                        // The event args carry this list with a single entry, marking every item
                        // in each batch as an LBL range.
                        List<DataItemType> itemTypeList = new List<DataItemType>();
                        itemTypeList.Add(DataItemType.LBLRangeObs);

                        // The connection is opened only after the command is fully set up, and it
                        // must be open before ExecuteReader runs.
                        this.Connection.Open();
                        this.Reader = this.Command.ExecuteReader();
                        // When the query returns no rows, a null RetrievedData stays null, and the
                        // final event below then carries a null list.
                        if (this.Reader.HasRows == true)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }
                            // Column info is fetched once and used for every row and every
                            // extraction call, together with bReducedSet.
                            Dictionary<string, string> colInfo = GetRetrievedDataColumnInfo();
                            // A single DataItem serves all rows. ExtractRecordsDataItem refills
                            // its common fields on each pass, and those values are copied into new
                            // observation objects before the next Read.
                            DataItem obsDataItem = new DataItem();
                            CommonTime ctFirstRecordTimeStamp = CommonTime.MinValue;

                            while (this.Reader.Read() == true)
                            {
                                // This call sits outside the per-row try. An exception here
                                // therefore ends the whole read through the outer catch instead of
                                // skipping one row. It also supplies ctFirstRecordTimeStamp for
                                // the LoggerDataItem.
                                ExtractRecordsDataItem(obsDataItem, bReducedSet, colInfo, out ctFirstRecordTimeStamp, DataItemType.UnknownDataItemType);
                                // Per-row guard: a row that fails to convert is logged with event
                                // 51527 and not added, and reading moves on to the next row. The
                                // buffer check after this block still runs on that pass.
                                try
                                {
                                    // Each value is requested by column name with a default. The
                                    // names must match the columns the statement builders select,
                                    // or the caller's own field list. SurfaceSV and ColumnSV use
                                    // NaN as their default instead of 0, so a missing sound speed
                                    // shows up as not-a-number rather than as zero.
                                    double dDepth = ExtractRecordsDataValue("Depth", (double)0.0, bReducedSet, colInfo);
                                    double dTemp = ExtractRecordsDataValue("Temperature", (double)0.0, bReducedSet, colInfo);
                                    int nEventID = ExtractRecordsDataValue("EventID", (int)0, bReducedSet, colInfo);
                                    Int64 ntTravelTime = ExtractRecordsDataValue("TravelTime", (Int64)0, bReducedSet, colInfo);
                                    Boolean bTravelTimeValid = ExtractRecordsDataValue("TravelTimeValid", (Boolean)false, bReducedSet, colInfo);
                                    double dLevel = ExtractRecordsDataValue("SignalLevel", (double)0.0, bReducedSet, colInfo);
                                    double dRatio = ExtractRecordsDataValue("SignalNoiseRatio", (double)0.0, bReducedSet, colInfo);
                                    double dDoppler = ExtractRecordsDataValue("Doppler", (double)0.0, bReducedSet, colInfo);
                                    Int64 ntPulseLength = ExtractRecordsDataValue("PulseLength", (Int64)0, bReducedSet, colInfo);
                                    Int64 ntRangeSD = ExtractRecordsDataValue("RangeSD", (Int64)0, bReducedSet, colInfo);
                                    int nCrossCorr = ExtractRecordsDataValue("CrossCorrelation", (int)0, bReducedSet, colInfo);
                                    int nDecibelVtg = ExtractRecordsDataValue("DecibelVoltage", (int)0, bReducedSet, colInfo);
                                    int nInterferenceLevel = ExtractRecordsDataValue("InterferenceLevel", (int)0, bReducedSet, colInfo);
                                    Int64 ntTimeOfTx = ExtractRecordsDataValue("TimeOfTransmission", (Int64)0, bReducedSet, colInfo);
                                    double SurfaceSV = ExtractRecordsDataValue("SurfaceSV", (double)double.NaN, bReducedSet, colInfo);
                                    double ColumnSV = ExtractRecordsDataValue("ColumnSV", (double)double.NaN, bReducedSet, colInfo);

                                    // Travel time, pulse length and range SD are tick counts,
                                    // which is the unit SQLiteBulkInsert writes. For example,
                                    // 5,000,000 ticks gives a TravelTime of 0.5 s.
                                    TimeSpan ttTime = new TimeSpan(ntTravelTime);
                                    TimeSpan ttLength = new TimeSpan(ntPulseLength);
                                    TimeSpan ttSD = new TimeSpan(ntRangeSD);

                                    // There are always four reply slots, in column order 1 to 4.
                                    // Each list keeps its slot position whatever a column yields,
                                    // because the RangeObs constructor takes the four entries by
                                    // index.
                                    List<DeviceUID> replyingUIDs = new List<DeviceUID>();
                                    replyingUIDs.Add(ExtractNullableDeviceUID("NodeID1", bReducedSet, colInfo));
                                    replyingUIDs.Add(ExtractNullableDeviceUID("NodeID2", bReducedSet, colInfo));
                                    replyingUIDs.Add(ExtractNullableDeviceUID("NodeID3", bReducedSet, colInfo));
                                    replyingUIDs.Add(ExtractNullableDeviceUID("NodeID4", bReducedSet, colInfo));

                                    List<TimeSpan> nodeTATs = new List<TimeSpan>();
                                    nodeTATs.Add(ExtractNullableTimeSpan("TAT1", bReducedSet, colInfo));
                                    nodeTATs.Add(ExtractNullableTimeSpan("TAT2", bReducedSet, colInfo));
                                    nodeTATs.Add(ExtractNullableTimeSpan("TAT3", bReducedSet, colInfo));
                                    nodeTATs.Add(ExtractNullableTimeSpan("TAT4", bReducedSet, colInfo));

                                    List<AssociationUID> nodeTxAssocUIDs = new List<AssociationUID>();
                                    nodeTxAssocUIDs.Add(ExtractNullableAssociationUID("TxAssocUID1", bReducedSet, colInfo));
                                    nodeTxAssocUIDs.Add(ExtractNullableAssociationUID("TxAssocUID2", bReducedSet, colInfo));
                                    nodeTxAssocUIDs.Add(ExtractNullableAssociationUID("TxAssocUID3", bReducedSet, colInfo));
                                    nodeTxAssocUIDs.Add(ExtractNullableAssociationUID("TxAssocUID4", bReducedSet, colInfo));

                                    List<AssociationUID> nodeRxAssocUIDs = new List<AssociationUID>();
                                    nodeRxAssocUIDs.Add(ExtractNullableAssociationUID("RxAssocUID1", bReducedSet, colInfo));
                                    nodeRxAssocUIDs.Add(ExtractNullableAssociationUID("RxAssocUID2", bReducedSet, colInfo));
                                    nodeRxAssocUIDs.Add(ExtractNullableAssociationUID("RxAssocUID3", bReducedSet, colInfo));
                                    nodeRxAssocUIDs.Add(ExtractNullableAssociationUID("RxAssocUID4", bReducedSet, colInfo));
                                    
                                    // 2017-08-21 ... BeaconVectorObs Data retrieval ...
                                    int nCrossCorrV = ExtractRecordsDataValue("BvoCrossCorrelation", (int)0, bReducedSet, colInfo);
                                    int nDecibelVtgV = ExtractRecordsDataValue("BvoDecibelVoltage", (int)0, bReducedSet, colInfo);
                                    // The signal-to-noise default is NaN, and that value decides
                                    // below whether a beacon vector is attached. The LEFT OUTER
                                    // JOIN leaves the Bvo columns NULL for observations that have
                                    // no BeaconVectorObs row, and older schemas do not select them
                                    // at all.
                                    double dRatioV = ExtractRecordsDataValue("BvoSignalNoiseRatio", (double)double.NaN, bReducedSet, colInfo);
                                    int nInterferenceLevelV = ExtractRecordsDataValue("BvoInterferenceLevel", (int)0, bReducedSet, colInfo);
                                    double dJx = ExtractRecordsDataValue("BvoKx", (double)double.NaN, bReducedSet, colInfo);
                                    double dJy = ExtractRecordsDataValue("BvoKy", (double)double.NaN, bReducedSet, colInfo);
                                    double dJz = ExtractRecordsDataValue("BvoKz", (double)double.NaN, bReducedSet, colInfo);
                                    Boolean bKxValid = ExtractRecordsDataValue("BvoKxValid", (Boolean)false, bReducedSet, colInfo);
                                    Boolean bKyValid = ExtractRecordsDataValue("BvoKyValid", (Boolean)false, bReducedSet, colInfo);
                                    Boolean bKzValid = ExtractRecordsDataValue("BvoKzValid", (Boolean)false, bReducedSet, colInfo);
                                    Boolean bBvoValid = ExtractRecordsDataValue("BvoValid", (Boolean)false, bReducedSet, colInfo);
                                    double dFrequency = ExtractRecordsDataValue("BvoFrequencyHz", (double)double.NaN, bReducedSet, colInfo);
                                    double dQBSum = ExtractRecordsDataValue("BvoQBSum", (double)double.NaN, bReducedSet, colInfo);
                                    // Read as a byte and widened to int, then cast back to byte
                                    // when stored, so the value stays within 0 to 255.
                                    int nGoodSamples = ExtractRecordsDataValue("BvoGoodSamples", (byte)0, bReducedSet, colInfo);
                                    double dDirSD = ExtractRecordsDataValue("BvoDirectionSD", (double)double.NaN, bReducedSet, colInfo);
                                    double dVoundVel = ExtractRecordsDataValue("BvoSoundVelocity", (double)double.NaN, bReducedSet, colInfo);
                                    Boolean bBVOCali = ExtractRecordsDataValue("BvoCalibrated", (Boolean)false, bReducedSet, colInfo);

                                    BeaconVectorObs beaconVectorObs = null;
                                    // A BeaconVectorObs is built only when the signal-to-noise
                                    // value is not NaN; otherwise obs.BeaconVectorObs is set to
                                    // null. The other Bvo values are copied as they were read. A
                                    // row with a valid ratio but missing vector columns therefore
                                    // carries NaN components and false valid flags.
                                    if (!double.IsNaN(dRatioV))
                                    {
                                        beaconVectorObs = new BeaconVectorObs();
                                        // Integer codes are cast straight into the diagnostic
                                        // enums. C# does not check that a number names a defined
                                        // member, so unknown codes pass through unchanged.
                                        beaconVectorObs.Diagnostics.CrossCorrelationValue = (int)nCrossCorrV;
                                        beaconVectorObs.Diagnostics.SignalToNoiseValue = dRatioV;
                                        beaconVectorObs.Diagnostics.AmplitudeValue = (int)nDecibelVtgV;
                                        beaconVectorObs.Diagnostics.InterferenceLevelValue = (int)nInterferenceLevelV;
                                        // The vector takes the row's time stamp, so it carries the
                                        // same time as the range observation built from this row.
                                        beaconVectorObs.Vector.TimeStamp = obsDataItem.TimeStamp;
                                        beaconVectorObs.Vector.Jx = dJx;
                                        beaconVectorObs.Vector.Jy = dJy;
                                        beaconVectorObs.Vector.Jz = dJz;
                                        // ValidArray holds one flag per axis: index 0 for Kx, 1
                                        // for Ky and 2 for Kz, matching the Jx, Jy and Jz
                                        // components set above.
                                        beaconVectorObs.Vector.JxJyJz.ValidArray[0] = bKxValid;
                                        beaconVectorObs.Vector.JxJyJz.ValidArray[1] = bKyValid;
                                        beaconVectorObs.Vector.JxJyJz.ValidArray[2] = bKzValid;
                                        beaconVectorObs.Vector.JxJyValid = bBvoValid;
                                        beaconVectorObs.Vector.FrequencyHz = dFrequency;
                                        beaconVectorObs.Vector.QJSum = dQBSum;
                                        beaconVectorObs.Vector.GoodSamples = (byte)nGoodSamples;
                                        beaconVectorObs.Vector.DirectionSD = dDirSD;
                                        beaconVectorObs.SoundVelocity = dVoundVel;
                                        beaconVectorObs.Calibrated = bBVOCali;
                                    }

                                    // The inner RangeObs and the outer LBLRangeObs get UIDs with
                                    // the same value, so both objects refer to the one stored
                                    // ObsUID that links the joined tables. Without an ObsUID, each
                                    // gets a default-constructed UID instead.
                                    RangeObsUID uid = null;
                                    LBLRangeObsUID lblUid = null;
                                    if (obsDataItem.ObsUID != null)
                                    {
                                        uid = new RangeObsUID(obsDataItem.ObsUID.Value);
                                        lblUid = new LBLRangeObsUID(obsDataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        uid = new RangeObsUID();
                                        lblUid = new LBLRangeObsUID();
                                    }
                                    // This constructor is positional. The four node groups must
                                    // stay in slot order, each as node ID, turnaround time, Tx
                                    // association and Rx association, with the event ID last.
                                    RangeObs obs = new RangeObs(uid, obsDataItem.SourceUID, obsDataItem.ParentUID, obsDataItem.AssocUID,
                                                                obsDataItem.TimeStamp, ttTime, bTravelTimeValid, dLevel, dRatio, dDoppler,
                                                                ttLength, ttSD,
                                                                replyingUIDs[0], nodeTATs[0], nodeTxAssocUIDs[0], nodeRxAssocUIDs[0],
                                                                replyingUIDs[1], nodeTATs[1], nodeTxAssocUIDs[1], nodeRxAssocUIDs[1],
                                                                replyingUIDs[2], nodeTATs[2], nodeTxAssocUIDs[2], nodeRxAssocUIDs[2],
                                                                replyingUIDs[3], nodeTATs[3], nodeTxAssocUIDs[3], nodeRxAssocUIDs[3],
                                                                nEventID);
                                    if (obs != null)
                                    {
                                        // Properties not covered by the constructor are set
                                        // afterwards. FixNumber is copied here and again onto the
                                        // outer LBL observation.
                                        obs.SurfaceSV = SurfaceSV;
                                        obs.ColumnSV = ColumnSV;
                                        obs.FixNumber = obsDataItem.FixNumber;
                                        obs.CrossCorrelationValue = (int)nCrossCorr;
                                        obs.AmplitudeValue = (int)nDecibelVtg;
                                        obs.InterferenceLevelValue = (int)nInterferenceLevel;
                                        obs.BeaconVectorObs = beaconVectorObs;
                                        // A transmission time of 0 ticks is treated as not
                                        // recorded and leaves the RangeObs default in place. Any
                                        // other value becomes an InstrumentTime with the same
                                        // originator as the observation's time stamp.
                                        if (ntTimeOfTx != 0)
                                        {
                                            obs.TimeOfTransmission = new InstrumentTime(ntTimeOfTx, obs.TimeStamp.Originator);
                                        }
                                    }
                                    // The LBL observation wraps the RangeObs and adds depth and
                                    // temperature. It repeats the source, parent, association and
                                    // time stamp taken from the same row.
                                    LBLRangeObs lblObs = new LBLRangeObs(lblUid, obsDataItem.SourceUID, obsDataItem.ParentUID, obsDataItem.AssocUID,
                                                                         obsDataItem.TimeStamp, obs, dDepth, dTemp);
                                    if (lblObs != null)
                                    {
                                        new LoggerDataItem(lblObs, ctFirstRecordTimeStamp);   // This just sets the OriginalDataTimeStamp, so don't bother with return value
                                        lblObs.FixNumber = obsDataItem.FixNumber;
                                        // Only rows that were built without an exception reach
                                        // this Add. Each is paired with the first-record time
                                        // stamp from ExtractRecordsDataItem.
                                        RetrievedData.Add(new LoggerDataItem(lblObs, ctFirstRecordTimeStamp));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[LROL] Unexpected exception thrown when extracting obs data.", 51527);
                                }

                                // Streaming mode: when there is a handler and the method is
                                // LimitedBufferSize, each full buffer is fired as a non-final
                                // batch and then replaced. For example, if the caller passes 3
                                // items and nBufferSize is 10, the count reaches 10 after 7 new
                                // rows. The batch fires, the total grows by 10 - 3 = 7, and the
                                // offset resets to 0. Because the test is for equality, the
                                // caller's existing items count toward the first buffer.
                                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered)
                                {
                                    if (RetrievedData.Count == nBufferSize)
                                    {
                                        this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, itemTypeList, false));
                                        nTotalRecords += RetrievedData.Count - nRetrievedCount;
                                        // Assigning a new list, instead of calling Clear, leaves
                                        // the object passed to the event unchanged.
                                        RetrievedData = new List<ILoggerDataItem>();
                                        nRetrievedCount = 0;
                                    }
                                }
                            } // Whilst Reading
                        } // IF Reader has Data
                        // The reader is closed before the final event is fired, and the connection
                        // is closed after the handler block.
                        this.Reader.Close();
                        if (this.RxDataHandler != null)
                        {
                            if (bLastRepository == true)
                            {
                                // This event fires only when this is the last repository. It
                                // carries the remaining tail, which may be empty, with the final
                                // flag set. In modes other than LimitedBufferSize it is the only
                                // event, and it holds every row. When bLastRepository is false,
                                // nothing fires here, and the rows stay in RetrievedData for the
                                // caller's next read, which counts them as already present.
                                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, itemTypeList, true));
                            }
                            if (RetrievedData != null)
                            {
                                // The tail is added to the total only inside the handler check.
                                // For example, 23 rows with buffer 10 and an empty starting list
                                // give 10 + 10 + 3 = 23.
                                nTotalRecords += RetrievedData.Count - nRetrievedCount;
                            }
                        }
                    } // If Connection and Command are established

                    this.Connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures while connecting, executing or closing end up here. The error is logged
                // with event 51528, and the method returns whatever total was tallied before the
                // failure. Rows already added stay in the caller's list.
                WindowsEvent.Log(ex, "[LOG]:[LROL] Unexpected exception thrown when reading data.", 51528);
            }

            return nTotalRecords;
        }

        /// <summary>
        /// Builds the SQL Server query as SET NOCOUNT ON, then SELECT with GetTopN's text, the
        /// column list, the joins, the WHERE filters and ORDER BY, joined in that order. Optional
        /// column groups and the beacon vector join depend on schema version comparisons.
        /// </summary>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = "";

            try
            {
                System.Collections.Generic.List<string> WhereClauseList = new System.Collections.Generic.List<string>();

                string sSELECT = GetTopN(DataLimits);
                // SET NOCOUNT ON stops SQL Server from sending row-count messages ahead of the
                // result set.
                string sSET_OPTION = "SET NOCOUNT ON ";

                string sFIELDS = "";
                // A null Fields list selects the full column set the reader extracts. Otherwise,
                // GetSelectedColumnsSQL supplies the caller's chosen columns in place of the whole
                // list.
                if (DataLimits.Fields == null)
                {
                    string sFixNumColumn = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        sFixNumColumn = " l.[FixNumber],";
                    }
    
                    string sBVOColumns = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        // This group starts with a comma because it is appended after the last
                        // node column, so the list stays valid with or without it.
                        sBVOColumns = ", b.BvoCrossCorrelation, b.BvoDecibelVoltage, b.BvoSignalNoiseRatio, b.BvoInterferenceLevel, b.BvoKx, b.BvoKy, b.BvoKz, b.BvoKxValid, b.BvoKyValid, b.BvoKzValid, b.BvoValid, b.BvoFrequencyHz, b.BvoQBSum, b.BvoGoodSamples, b.BvoDirectionSD, b.BvoSoundVelocity, b.BvoCalibrated ";
                    }

                    string sRangeObsColumns = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        // This fragment ends with a comma, and the TimeOfTransmission fragment
                        // ends with a comma and a space. Together they keep the list well formed
                        // whether or not they are inserted between RangeSD and NodeID1.
                        sRangeObsColumns = " r.CrossCorrelation, r.DecibelVoltage, r.InterferenceLevel,";
                    }
    
                    string sTimeOfTX = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        sTimeOfTX = " r.TimeOfTransmission, ";
                    }

                    sFIELDS = " l.ObsUID, l.SourceUID, l.SourceUIDType, l.ParentUID, l.ParentUIDType, l.AssocUID,";

                    // Unlike the other tests, this one compares against the repository's own
                    // schema version, not DataLimits.SchemaVersion. One branch selects the
                    // tick-based time columns and time originator, together with SurfaceSV and
                    // ColumnSV. The other selects the nanosecond time columns and no sound speed
                    // columns, so the reader falls back to its NaN defaults for those two.
                    if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
                    {
                        sFIELDS += " l.[TimeStamp], l.[CommonTimeStampTicks], l.[InstrumentTimeStampTicks], l.[TimeOriginatorUID], ";
                        sFIELDS += " r.SurfaceSV, r.ColumnSV,";
                    }
                    else
                    {
                        sFIELDS += " l.[TimeStamp], l.[TimeStampNanoSeconds], l.[PtpTimeStampNanoSeconds], ";
                    }

                    // The column order is: LBL identity and time fields, optional FixNumber,
                    // depth, temperature, event ID, range fields, optional diagnostics and
                    // transmission time, four node groups, then the optional BVO columns. The
                    // reader asks for each column by name, so the names matter more than their
                    // positions.
                    sFIELDS = sFIELDS + sFixNumColumn + " l.Depth, l.Temperature, l.EventID, r.TravelTime, r.TravelTimeValid, r.SignalLevel, r.SignalNoiseRatio, r.Doppler, r.PulseLength, r.RangeSD," + sRangeObsColumns + sTimeOfTX + " n.NodeID1, n.TAT1, n.TxAssocUID1, n.RxAssocUID1, n.NodeID2, n.TAT2, n.TxAssocUID2, n.RxAssocUID2, n.NodeID3, n.TAT3, n.TxAssocUID3, n.RxAssocUID3, n.NodeID4, n.TAT4, n.TxAssocUID4, n.RxAssocUID4 " + sBVOColumns;   // 2016-01-22 just added fix number
                }
                else
                {
                    sFIELDS = GetSelectedColumnsSQL(DataLimits);
                }

                // 2017-08-21 ... BeaconVectorObs Data retrieval ...
                string sBVOTableJoin = "";
                // The BeaconVectorObs join uses the same version test as the default BVO columns,
                // so alias b exists whenever those columns are selected. A custom field list that
                // names b columns also depends on this join.
                if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                {
                    sBVOTableJoin = "LEFT OUTER JOIN BeaconVectorObs b ON l.ObsUID = b.ObsUID ";
                }

                string sSELECTFIELDS = "SELECT " + sSELECT + sFIELDS;
                // The inner joins to RangeObs and Nodes drop any LBL row that lacks either
                // companion row. The LEFT OUTER JOIN keeps rows that have no beacon vector.
                string sFROM = "FROM LBLRangeObs l JOIN RangeObs r ON l.ObsUID = r.ObsUID JOIN Nodes n ON l.ObsUID = n.ObsUID " + sBVOTableJoin;
                // WHERE parts are gathered in this order: date, sources, parents, associations,
                // then decimation. The date clause is built for alias l.
                string SQLDateClause = this.GenerateTSQLWhereDateClause(DataLimits, "l", false);
                AddWhereClauseToList(ref WhereClauseList, SQLDateClause);
                string SelectedSources = this.GetSelectedSources(Sources);
                AddWhereClauseToList(ref WhereClauseList, SelectedSources);
                string SelectedParents = this.GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauseList, SelectedParents);
                string SelectedAssociations = this.GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauseList, SelectedAssociations);
                string LBLRgeDecimationSQL = GetLBLRgeDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref WhereClauseList, LBLRgeDecimationSQL);
                string WhereClause = GetWhereClauseFromList(WhereClauseList); // ends with " AND " so don't need to tag anything on
                string OrderBy = GetOrderBySQL(DataLimits, "l.");

                // The statement is assembled with SET NOCOUNT first and ORDER BY last; GetTopN's
                // text sits directly after SELECT.
                sSQL = sSET_OPTION + sSELECTFIELDS + sFROM + WhereClause + OrderBy;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // On failure, the partly built text is discarded and an empty string is returned after
            // logging.
            return sSQL;
        }

        /// <summary>
        /// Writes every observation in the bucket as three rows: LBLRangeObs, RangeObs and Nodes.
        /// Each table has one parameter set whose values are overwritten for each observation. All
        /// three commands run on SQLiteCon inside SQLiteTrans, so nothing is committed here. Any
        /// exception is traced and rethrown. True is returned only after every row is written and
        /// the alarm check has run.
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            bool bSucceeded = false;

            try
            {
                // ExtractDoubleNoNulls receives a field name and this list for each double it
                // writes. The list collects entries across the whole bucket and is checked once at
                // the end.
                System.Collections.Generic.List<string> listOfAlarms = new System.Collections.Generic.List<string>();
                using (SQLiteCommand LBLRangeObsSqliteCmd = new SQLiteCommand(this.SQLiteCon))
                {
                    using (SQLiteCommand RangObsSqliteCmd    = new SQLiteCommand(this.SQLiteCon))
                    {
                        using (SQLiteCommand NodesSqliteCmd      = new SQLiteCommand(this.SQLiteCon))
                        {
                            // Each parameter name must match an @ placeholder in its command's
                            // CommandText. The final argument to CreateSQLiteParamWithValues is
                            // true only for the node association columns and for node slots two to
                            // four.
                            SQLiteParameter LBLRgeObsObsUIDParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@ObsUID", DbType.Int64, false);
                            SQLiteParameter LBLRgeObsSourceUIDParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@SourceUID", DbType.Int64, false);
                            SQLiteParameter LBLRgeObsSourceUIDTypeParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@SourceUIDType", DbType.Int64, false);
                            SQLiteParameter LBLRgeObsParentUIDParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@ParentUID", DbType.Int64, false);
                            SQLiteParameter LBLRgeObsParentUIDTypeParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@ParentUIDType", DbType.Int64, false);
                            SQLiteParameter LBLRgeObsAssocUIDParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@AssocUID", DbType.Int64, false);
                            SQLiteParameter LBLRgeObsObsTimeStampParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@TimeStamp", DbType.DateTime2, false);
                            SQLiteParameter LBLRgeObsObsTimeStampNSParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                            SQLiteParameter LBLRgeObsObsPtpTimeStampNSParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                            SQLiteParameter LBLRgeObsObsFixNumberParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@FixNumber", DbType.UInt32, false);
                            SQLiteParameter LBLRgeObsLBLRangeParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@Depth", DbType.Double, false);
                            SQLiteParameter LBLRgeObsVelProfParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@Temperature", DbType.Double, false);
                            SQLiteParameter LBLRgeObsVelDebugFlagParam = CreateSQLiteParamWithValues(LBLRangeObsSqliteCmd, "@EventID", DbType.Int32, false);

                            SQLiteParameter RangeObsObsUIDParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@ObsUID", DbType.Int64, false);
                            SQLiteParameter RangeObsSourceUIDParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@SourceUID", DbType.Int64, false);
                            SQLiteParameter RangeObsSourceUIDTypeParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@SourceUIDType", DbType.Int64, false);
                            SQLiteParameter RangeObsParentUIDParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@ParentUID", DbType.Int64, false);
                            SQLiteParameter RangeObsParentUIDTypeParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@ParentUIDType", DbType.Int64, false);
                            SQLiteParameter RangeObsAssocUIDParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@AssocUID", DbType.Int64, false);
                            SQLiteParameter RangeObsObsTimeStampParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@TimeStamp", DbType.DateTime2, false);
                            SQLiteParameter RangeObsObsTimeStampNSParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@TimeStampNanoSeconds", DbType.Int64, false);
                            SQLiteParameter RangeObsObsPtpTimeStampNSParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                            SQLiteParameter RangeObsObsFixNumberParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@FixNumber", DbType.UInt32, false);
                            SQLiteParameter RangeObsTravelTimeParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@TravelTime", DbType.Int64, false);
                            SQLiteParameter RangeObsTravelTimeValidParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@TravelTimeValid", System.Data.DbType.Boolean, false);
                            SQLiteParameter RangeObsSignalLevelParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@SignalLevel", DbType.Double, false);
                            SQLiteParameter RangeObsSignalNoiseRatioParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@SignalNoiseRatio", DbType.Double, false);
                            SQLiteParameter RangeObsDopplerParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@Doppler", DbType.Double, false);
                            SQLiteParameter RangeObsPulseLengthParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@PulseLength", DbType.Int64, false);
                            SQLiteParameter RangeObsRangeSDParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@RangeSD", DbType.Int64, false);
                            SQLiteParameter RangeObsCrossCorrelationParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@CrossCorrelation", DbType.Int32, false);
                            SQLiteParameter RangeObsDecibelVoltageParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@DecibelVoltage", DbType.Int32, false);
                            SQLiteParameter RangeObsInterferenceLevelParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@InterferenceLevel", DbType.Int32, false);
                            SQLiteParameter RangeObsTimeOfTransmissionParam = CreateSQLiteParamWithValues(RangObsSqliteCmd, "@TimeOfTransmission", DbType.Int64, false);

                            SQLiteParameter NodesObsUIDParam = CreateSQLiteParamWithValues(NodesSqliteCmd, "@ObsUID", DbType.Int64, false);
                            SQLiteParameter NodesObsTimeStampParam = CreateSQLiteParamWithValues(NodesSqliteCmd, "@TimeStamp", DbType.DateTime2, false);
                            SQLiteParameter NodesNodeID1Param = CreateSQLiteParamWithValues(NodesSqliteCmd, "@NodeID1", DbType.Int64, false);
                            SQLiteParameter NodesNodeID1TypeParam = CreateSQLiteParamWithValues(NodesSqliteCmd, "@NodeID1Type", DbType.Int64, false);
                            SQLiteParameter NodesNodeTAT1Param = CreateSQLiteParamWithValues(NodesSqliteCmd, "@TAT1", DbType.Int64, false);
                            SQLiteParameter NodesNodeTxAssocUIDParam1 = CreateSQLiteParamWithValues(NodesSqliteCmd, "@TxAssocUID1", System.Data.DbType.Int64, true);
                            SQLiteParameter NodesNodeRxAssocUIDParam1 = CreateSQLiteParamWithValues(NodesSqliteCmd, "@RxAssocUID1", System.Data.DbType.Int64, true);
                            SQLiteParameter NodesNodeID2Param = CreateSQLiteParamWithValues(NodesSqliteCmd, "@NodeID2", DbType.Int64, true);
                            SQLiteParameter NodesNodeID2TypeParam = CreateSQLiteParamWithValues(NodesSqliteCmd, "@NodeID2Type", DbType.Int64, true);
                            SQLiteParameter NodesNodeTAT2Param = CreateSQLiteParamWithValues(NodesSqliteCmd, "@TAT2", DbType.Int64, true);
                            SQLiteParameter NodesNodeTxAssocUIDParam2 = CreateSQLiteParamWithValues(NodesSqliteCmd, "@TxAssocUID2", System.Data.DbType.Int64, true);
                            SQLiteParameter NodesNodeRxAssocUIDParam2 = CreateSQLiteParamWithValues(NodesSqliteCmd, "@RxAssocUID2", System.Data.DbType.Int64, true);
                            SQLiteParameter NodesNodeID3Param = CreateSQLiteParamWithValues(NodesSqliteCmd, "@NodeID3", DbType.Int64, true);
                            SQLiteParameter NodesNodeID3TypeParam = CreateSQLiteParamWithValues(NodesSqliteCmd, "@NodeID3Type", DbType.Int64, true);
                            SQLiteParameter NodesNodeTAT3Param = CreateSQLiteParamWithValues(NodesSqliteCmd, "@TAT3", DbType.Int64, true);
                            SQLiteParameter NodesNodeTxAssocUIDParam3 = CreateSQLiteParamWithValues(NodesSqliteCmd, "@TxAssocUID3", System.Data.DbType.Int64, true);
                            SQLiteParameter NodesNodeRxAssocUIDParam3 = CreateSQLiteParamWithValues(NodesSqliteCmd, "@RxAssocUID3", System.Data.DbType.Int64, true);
                            SQLiteParameter NodesNodeID4Param = CreateSQLiteParamWithValues(NodesSqliteCmd, "@NodeID4", DbType.Int64, true);
                            SQLiteParameter NodesNodeID4TypeParam = CreateSQLiteParamWithValues(NodesSqliteCmd, "@NodeID4Type", DbType.Int64, true);
                            SQLiteParameter NodesNodeTAT4Param = CreateSQLiteParamWithValues(NodesSqliteCmd, "@TAT4", DbType.Int64, true);
                            SQLiteParameter NodesNodeTxAssocUIDParam4 = CreateSQLiteParamWithValues(NodesSqliteCmd, "@TxAssocUID4", System.Data.DbType.Int64, true);
                            SQLiteParameter NodesNodeRxAssocUIDParam4 = CreateSQLiteParamWithValues(NodesSqliteCmd, "@RxAssocUID4", System.Data.DbType.Int64, true);

                            LBLRangeObsSqliteCmd.CommandText = "INSERT INTO LBLRangeObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, Depth, Temperature, EventID) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @Depth, @Temperature, @EventID);";
                            // Each command is bound to SQLiteTrans, so its inserts join the
                            // caller's transaction instead of committing on their own.
                            LBLRangeObsSqliteCmd.Transaction = this.SQLiteTrans;
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsObsUIDParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsSourceUIDParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsSourceUIDTypeParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsParentUIDParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsParentUIDTypeParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsAssocUIDParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsObsTimeStampParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsObsTimeStampNSParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsObsPtpTimeStampNSParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsObsFixNumberParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsLBLRangeParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsVelProfParam);
                            LBLRangeObsSqliteCmd.Parameters.Add(LBLRgeObsVelDebugFlagParam);

                            // The RangeObs insert repeats the identity, time and fix-number fields
                            // of the LBL row, and the two rows share ObsUID for the reader's join.
                            RangObsSqliteCmd.CommandText = "INSERT INTO RangeObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, TravelTime, TravelTimeValid, SignalLevel, SignalNoiseRatio, Doppler, PulseLength, RangeSD, CrossCorrelation, DecibelVoltage, InterferenceLevel, TimeOfTransmission) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @TravelTime, @TravelTimeValid, @SignalLevel, @SignalNoiseRatio, @Doppler, @PulseLength, @RangeSD, @CrossCorrelation, @DecibelVoltage, @InterferenceLevel, @TimeOfTransmission);";
                            RangObsSqliteCmd.Transaction = this.SQLiteTrans;
                            RangObsSqliteCmd.Parameters.Add(RangeObsObsUIDParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsSourceUIDParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsSourceUIDTypeParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsParentUIDParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsParentUIDTypeParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsAssocUIDParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsObsTimeStampParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsObsTimeStampNSParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsObsPtpTimeStampNSParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsObsFixNumberParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsTravelTimeParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsTravelTimeValidParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsSignalLevelParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsSignalNoiseRatioParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsDopplerParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsPulseLengthParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsRangeSDParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsCrossCorrelationParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsDecibelVoltageParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsInterferenceLevelParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsTimeOfTransmissionParam);
                            RangObsSqliteCmd.Parameters.Add(RangeObsTravelTimeParam);

                            NodesSqliteCmd.CommandText = "INSERT INTO Nodes (ObsUID, TimeStamp, NodeID1, NodeID1Type, TAT1, TxAssocUID1, RxAssocUID1, NodeID2, NodeID2Type, TAT2, TxAssocUID2, RxAssocUID2, NodeID3, NodeID3Type, TAT3, TxAssocUID3, RxAssocUID3, NodeID4, NodeID4Type, TAT4, TxAssocUID4, RxAssocUID4) VALUES (@ObsUID, @TimeStamp, @NodeID1, @NodeID1Type, @TAT1, @TxAssocUID1, @RxAssocUID1, @NodeID2, @NodeID2Type, @TAT2, @TxAssocUID2, @RxAssocUID2, @NodeID3, @NodeID3Type, @TAT3, @TxAssocUID3, @RxAssocUID3, @NodeID4, @NodeID4Type, @TAT4, @TxAssocUID4, @RxAssocUID4);";
                            NodesSqliteCmd.Transaction = this.SQLiteTrans;
                            // The Nodes parameters must be added in exactly this order: ObsUID,
                            // TimeStamp, then five per slot (NodeID, NodeIDType, TAT, TxAssocUID,
                            // RxAssocUID). The node loop below finds them by index.
                            NodesSqliteCmd.Parameters.Add(NodesObsUIDParam);
                            NodesSqliteCmd.Parameters.Add(NodesObsTimeStampParam);
                            NodesSqliteCmd.Parameters.Add(NodesNodeID1Param);
                            NodesSqliteCmd.Parameters.Add(NodesNodeID1TypeParam);
                            NodesSqliteCmd.Parameters.Add(NodesNodeTAT1Param);
                            NodesSqliteCmd.Parameters.Add(NodesNodeTxAssocUIDParam1);
                            NodesSqliteCmd.Parameters.Add(NodesNodeRxAssocUIDParam1);
                            NodesSqliteCmd.Parameters.Add(NodesNodeID2Param);
                            NodesSqliteCmd.Parameters.Add(NodesNodeID2TypeParam);
                            NodesSqliteCmd.Parameters.Add(NodesNodeTAT2Param);
                            NodesSqliteCmd.Parameters.Add(NodesNodeTxAssocUIDParam2);
                            NodesSqliteCmd.Parameters.Add(NodesNodeRxAssocUIDParam2);
                            NodesSqliteCmd.Parameters.Add(NodesNodeID3Param);
                            NodesSqliteCmd.Parameters.Add(NodesNodeID3TypeParam);
                            NodesSqliteCmd.Parameters.Add(NodesNodeTAT3Param);
                            NodesSqliteCmd.Parameters.Add(NodesNodeTxAssocUIDParam3);
                            NodesSqliteCmd.Parameters.Add(NodesNodeRxAssocUIDParam3);
                            NodesSqliteCmd.Parameters.Add(NodesNodeID4Param);
                            NodesSqliteCmd.Parameters.Add(NodesNodeID4TypeParam);
                            NodesSqliteCmd.Parameters.Add(NodesNodeTAT4Param);
                            NodesSqliteCmd.Parameters.Add(NodesNodeTxAssocUIDParam4);
                            NodesSqliteCmd.Parameters.Add(NodesNodeRxAssocUIDParam4);

                            // The foreach cast means any bucket item that is not an LBLRangeObs
                            // throws InvalidCastException. The outer catch traces and rethrows it,
                            // and rows inserted before it stay in the open transaction.
                            foreach (LBLRangeObs obs in bucket.DataBuffer)
                            {
                                // ObsUID and SourceUID go through the NoNulls helpers. Parent and
                                // association UIDs go through the AllowingNulls helpers, as their
                                // columns can hold an absent reference.
                                LBLRgeObsObsUIDParam.Value = ExtractUIDValueNoNulls(obs.ObsUID);
                                LBLRgeObsSourceUIDParam.Value = ExtractUIDValueNoNulls(obs.SourceUID);
                                LBLRgeObsSourceUIDTypeParam.Value = ExtractUIDTypeNoNulls(obs.SourceUID);
                                LBLRgeObsParentUIDParam.Value = ExtractUIDValueAllowingNulls(obs.ParentUID);
                                LBLRgeObsParentUIDTypeParam.Value = ExtractUIDTypeAllowingNulls(obs.ParentUID);
                                LBLRgeObsAssocUIDParam.Value = ExtractUIDValueAllowingNulls(obs.AssocUID);
                                // TimeStamp.Ticks goes into the nanosecond column unchanged, and
                                // the same value is written to the RangeObs row.
                                LBLRgeObsObsTimeStampNSParam.Value = obs.TimeStamp.Ticks;
                                LBLRgeObsObsFixNumberParam.Value = obs.FixNumber;
                                // Depth and temperature pass through ExtractDoubleNoNulls along
                                // with their field names, which is how they can end up in the
                                // alarm list.
                                LBLRgeObsLBLRangeParam.Value = ExtractDoubleNoNulls(obs.Depth, "Depth", listOfAlarms);
                                LBLRgeObsVelProfParam.Value = ExtractDoubleNoNulls(obs.Temperature, "Temperature", listOfAlarms);
                                LBLRgeObsVelDebugFlagParam.Value = obs.EventID;

                                RangeObsObsUIDParam.Value = ExtractUIDValueNoNulls(obs.ObsUID);
                                RangeObsSourceUIDParam.Value = ExtractUIDValueNoNulls(obs.SourceUID);
                                RangeObsSourceUIDTypeParam.Value = ExtractUIDTypeNoNulls(obs.SourceUID);
                                RangeObsParentUIDParam.Value = ExtractUIDValueAllowingNulls(obs.ParentUID);
                                RangeObsParentUIDTypeParam.Value = ExtractUIDTypeAllowingNulls(obs.ParentUID);
                                RangeObsAssocUIDParam.Value = ExtractUIDValueAllowingNulls(obs.AssocUID);
                                RangeObsObsTimeStampNSParam.Value = obs.TimeStamp.Ticks;
                                RangeObsObsFixNumberParam.Value = obs.FixNumber;
                                // TimeSpan values are stored as ticks, the same unit the readers
                                // turn back into TimeSpan.
                                RangeObsTravelTimeParam.Value = obs.TravelTime.Ticks;
                                RangeObsTravelTimeValidParam.Value = obs.TravelTimeValid;
                                RangeObsSignalLevelParam.Value = ExtractDoubleNoNulls(obs.SignalLevel, "SignalLevel", listOfAlarms);
                                RangeObsSignalNoiseRatioParam.Value = ExtractDoubleNoNulls(obs.SignalNoiseRatio, "SignalNoiseRatio", listOfAlarms);
                                RangeObsDopplerParam.Value = ExtractDoubleNoNulls(obs.Doppler, "Doppler", listOfAlarms);
                                RangeObsPulseLengthParam.Value = obs.PulseLength;
                                RangeObsRangeSDParam.Value = obs.RangeSD;
                                RangeObsCrossCorrelationParam.Value = obs.Diagnostics.CrossCorrelationValue;
                                RangeObsDecibelVoltageParam.Value = obs.Diagnostics.AmplitudeValue;
                                RangeObsInterferenceLevelParam.Value = obs.Diagnostics.InterferenceLevelValue;
                                // The transmission time is always written as ticks. The readers
                                // treat 0 as not recorded.
                                RangeObsTimeOfTransmissionParam.Value = obs.TimeOfTransmission.Ticks;

                                NodesObsUIDParam.Value = ExtractUIDValueNoNulls(obs.ObsUID);
                                ResetNodeParameters(NodesSqliteCmd);
                                // Null entries in obs.Nodes are skipped, and that slot's
                                // parameters are not touched on this pass.
                                for (int nodes = 0; nodes < obs.Nodes.Count; nodes++)
                                {
                                    // Nodes LBLRGEObs Table
                                    INode pNode = obs.Nodes[nodes];
                                    if (pNode != null)
                                    {
                                        // Each node's block starts at nodes * 5 + 2, which skips
                                        // ObsUID and TimeStamp. Node 0 starts at index 2
                                        // (@NodeID1), node 1 at 7 (@NodeID2) and node 3 at 17
                                        // (@NodeID4). The command holds 22 parameters, so at most
                                        // four nodes fit, and a fifth would index 22 and throw.
                                        int offset = nodes * 5 + 2;
                                        SQLiteParameter NodesNode1Param = NodesSqliteCmd.Parameters[offset];
                                        SQLiteParameter NodesNode1TypeParam = NodesSqliteCmd.Parameters[offset + 1];
                                        SQLiteParameter NodesTAT1Param = NodesSqliteCmd.Parameters[offset + 2];
                                        SQLiteParameter NodesTxAssocUIDParam = NodesSqliteCmd.Parameters[offset + 3];
                                        SQLiteParameter NodesRxAssocUIDParam = NodesSqliteCmd.Parameters[offset + 4];

                                        // The name check confirms that the index landed on the
                                        // expected parameter. On a mismatch, the ID and type are
                                        // written as -1, and TAT and the associations are left
                                        // unassigned.
                                        string param = string.Format("@NodeID{0}", (nodes + 1).ToString());
                                        if (NodesNode1Param != null && string.Compare(param, NodesNode1Param.ParameterName, StringComparison.Ordinal) == 0)
                                        {
                                            NodesNode1Param.Value = pNode.NodeID.Value;
                                        }
                                        else
                                        {
                                            NodesNode1Param.Value = -1;
                                        }
                                        param = string.Format("@NodeID{0}Type", (nodes + 1).ToString());
                                        if (NodesNode1TypeParam != null && string.Compare(param, NodesNode1TypeParam.ParameterName, StringComparison.Ordinal) == 0)
                                        {
                                            // The type column receives the NodeID's
                                            // GetStaticHashCode, written alongside its value in
                                            // the ID column.
                                            NodesNode1TypeParam.Value = pNode.NodeID.GetStaticHashCode();
                                        }
                                        else
                                        {
                                            NodesNode1TypeParam.Value = -1;
                                        }
                                        param = string.Format("@TAT{0}", (nodes + 1).ToString());
                                        if (NodesTAT1Param != null && string.Compare(param, NodesTAT1Param.ParameterName, StringComparison.Ordinal) == 0)
                                        {
                                            NodesTAT1Param.Value = pNode.TurnAroundTime.Ticks;
                                        }
                                        param = string.Format("@TxAssocUID{0}", (nodes + 1).ToString());
                                        // The Tx and Rx associations are assigned only when the
                                        // node has them and the parameter name matches; otherwise
                                        // this pass does not set them.
                                        if (NodesTxAssocUIDParam != null && string.Compare(param, NodesTxAssocUIDParam.ParameterName, StringComparison.Ordinal) == 0 && pNode.TxAssocID != null)
                                        {
                                            NodesTxAssocUIDParam.Value = pNode.TxAssocID.Value;
                                        }
                                        param = string.Format("@RxAssocUID{0}", (nodes + 1).ToString());
                                        if (NodesRxAssocUIDParam != null && string.Compare(param, NodesRxAssocUIDParam.ParameterName, StringComparison.Ordinal) == 0 && pNode.RxAssocID != null)
                                        {
                                            NodesRxAssocUIDParam.Value = pNode.RxAssocID.Value;
                                        }
                                    }
                                } // Repliers
                                // For each observation, the inserts run in table order:
                                // LBLRangeObs, RangeObs, Nodes. A failure partway through leaves
                                // that observation's earlier inserts inside the open transaction.
                                LBLRangeObsSqliteCmd.ExecuteNonQuery();
                                RangObsSqliteCmd.ExecuteNonQuery();
                                NodesSqliteCmd.ExecuteNonQuery();
                            } // Bucket

                            // Set only after the whole bucket is written. An exception skips both
                            // this and the alarm check.
                            bSucceeded = true;
                        }
                    }
                }
                // The alarm check runs once per bucket, after the commands are disposed, with
                // every entry collected during the loop.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, listOfAlarms);
            }
            catch (Exception ex)
            {
                // The exception is traced and then rethrown, so the caller sees the failure, and
                // this false value is never returned.
                bSucceeded = false;
                Trace.WriteLine(ex.ToString());
                throw ex;
            }

            return bSucceeded;
        }

        /// <summary>
        /// SQLite counterpart of ReadSQLServerData, with the same rules for buffering, the final
        /// event and counting. The connection comes from GetConnection with the ReadOnlyJournal
        /// option. It is assigned to SQLiteCon and disposed when the using block ends.
        /// </summary>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            int nTotalRecords = 0;
            int nRetrievedCount = 0;

            if (RetrievedData != null)
            {
                nRetrievedCount = RetrievedData.Count;
            }

            try
            {
                using (this.SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    this.SQLiteCmd = this.SQLiteCon.CreateCommand();
                    // The command must exist before execution. The connection is not reopened,
                    // because GetConnection's result is used directly.
                    if (this.SQLiteCon != null && this.SQLiteCmd != null )
                    {
                        this.SQLiteCmd.CommandType = CommandType.Text;
                        this.SQLiteCmd.CommandText = sSQL;
                        List<DataItemType> itemTypeList = new List<DataItemType>();
                        itemTypeList.Add(DataItemType.LBLRangeObs);

                        this.SQLiteReader = this.SQLiteCmd.ExecuteReader();
                        // As with SQL Server, a query with no rows leaves a null caller list null,
                        // and the final event then carries null.
                        if (this.SQLiteReader.HasRows == true)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }
                            Dictionary<string, string> colInfo = GetRetrievedSQLiteDataColumnInfo();
                            DataItem obsDataItem = new DataItem();
                            CommonTime ctFirstRecordTimeStamp = CommonTime.MinValue;

                            while (this.SQLiteReader.Read() == true)
                            {
                                // Fills the shared obsDataItem outside the per-row try, so a
                                // failure here ends the read through the outer catch instead of
                                // skipping one row.
                                ExtractSQLiteRecordsDataItem(obsDataItem, bReducedSet, colInfo, out ctFirstRecordTimeStamp, DataItemType.UnknownDataItemType);
                                try
                                {
                                    // Column names and defaults match the SQL Server reader, using
                                    // the SQLite extraction helpers.
                                    double dDepth = ExtractSQLiteRecordsDataValue("Depth", (double)0.0, bReducedSet, colInfo);
                                    double dTemp = ExtractSQLiteRecordsDataValue("Temperature", (double)0.0, bReducedSet, colInfo);
                                    int nEventID = ExtractSQLiteRecordsDataValue("EventID", (int)0, bReducedSet, colInfo);
                                    Int64 ntTravelTime = ExtractSQLiteRecordsDataValue("TravelTime", (Int64)0, bReducedSet, colInfo);
                                    Boolean bTravelTimeValid = ExtractSQLiteRecordsDataValue("TravelTimeValid", (Boolean)false, bReducedSet, colInfo);
                                    double dLevel = ExtractSQLiteRecordsDataValue("SignalLevel", (double)0.0, bReducedSet, colInfo);
                                    double dRatio = ExtractSQLiteRecordsDataValue("SignalNoiseRatio", (double)0.0, bReducedSet, colInfo);
                                    double dDoppler = ExtractSQLiteRecordsDataValue("Doppler", (double)0.0, bReducedSet, colInfo);
                                    Int64 ntPulseLength = ExtractSQLiteRecordsDataValue("PulseLength", (Int64)0, bReducedSet, colInfo);
                                    Int64 ntRangeSD = ExtractSQLiteRecordsDataValue("RangeSD", (Int64)0, bReducedSet, colInfo);
                                    int nCrossCorr = ExtractSQLiteRecordsDataValue("CrossCorrelation", (int)0, bReducedSet, colInfo);
                                    int nDecibelVtg = ExtractSQLiteRecordsDataValue("DecibelVoltage", (int)0, bReducedSet, colInfo);
                                    int nInterferenceLevel = ExtractSQLiteRecordsDataValue("InterferenceLevel", (int)0, bReducedSet, colInfo);
                                    Int64 ntTimeOfTx = ExtractSQLiteRecordsDataValue("TimeOfTransmission", (Int64)0, bReducedSet, colInfo);

                                    // Tick counts become TimeSpans; for example, 2,500,000 ticks
                                    // gives 0.25 s.
                                    TimeSpan ttTime = new TimeSpan(ntTravelTime);
                                    TimeSpan ttLength = new TimeSpan(ntPulseLength);
                                    TimeSpan ttSD = new TimeSpan(ntRangeSD);

                                    // Four slots, always in order 1 to 4, because the RangeObs
                                    // constructor below takes them by index.
                                    List<DeviceUID> replyingUIDs = new List<DeviceUID>();
                                    replyingUIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID1", bReducedSet, colInfo));
                                    replyingUIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID2", bReducedSet, colInfo));
                                    replyingUIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID3", bReducedSet, colInfo));
                                    replyingUIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID4", bReducedSet, colInfo));

                                    List<TimeSpan> nodeTATs = new List<TimeSpan>();
                                    nodeTATs.Add(ExtractSQLiteNullableTimeSpan("TAT1", bReducedSet, colInfo));
                                    nodeTATs.Add(ExtractSQLiteNullableTimeSpan("TAT2", bReducedSet, colInfo));
                                    nodeTATs.Add(ExtractSQLiteNullableTimeSpan("TAT3", bReducedSet, colInfo));
                                    nodeTATs.Add(ExtractSQLiteNullableTimeSpan("TAT4", bReducedSet, colInfo));

                                    List<AssociationUID> nodeTxAssocUIDs = new List<AssociationUID>();
                                    nodeTxAssocUIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID1", bReducedSet, colInfo));
                                    nodeTxAssocUIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID2", bReducedSet, colInfo));
                                    nodeTxAssocUIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID3", bReducedSet, colInfo));
                                    nodeTxAssocUIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID4", bReducedSet, colInfo));

                                    List<AssociationUID> nodeRxAssocUIDs = new List<AssociationUID>();
                                    nodeRxAssocUIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID1", bReducedSet, colInfo));
                                    nodeRxAssocUIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID2", bReducedSet, colInfo));
                                    nodeRxAssocUIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID3", bReducedSet, colInfo));
                                    nodeRxAssocUIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID4", bReducedSet, colInfo));
                                    
                                    // 2017-08-21 ... BeaconVectorObs Data retrieval ...
                                    int nCrossCorrV = ExtractSQLiteRecordsDataValue("BvoCrossCorrelation", (int)0, bReducedSet, colInfo);
                                    int nDecibelVtgV = ExtractSQLiteRecordsDataValue("BvoDecibelVoltage", (int)0, bReducedSet, colInfo);
                                    // The NaN default decides whether a BeaconVectorObs is
                                    // attached. Rows with no joined beacon vector, or schemas
                                    // without those columns, get none.
                                    double dRatioV = ExtractSQLiteRecordsDataValue("BvoSignalNoiseRatio", (double)double.NaN, bReducedSet, colInfo);
                                    int nInterferenceLevelV = ExtractSQLiteRecordsDataValue("BvoInterferenceLevel", (int)0, bReducedSet, colInfo);
                                    double dJx = ExtractSQLiteRecordsDataValue("BvoKx", (double)double.NaN, bReducedSet, colInfo);
                                    double dJy = ExtractSQLiteRecordsDataValue("BvoKy", (double)double.NaN, bReducedSet, colInfo);
                                    double dJz = ExtractSQLiteRecordsDataValue("BvoKz", (double)double.NaN, bReducedSet, colInfo);
                                    Boolean bKxValid = ExtractSQLiteRecordsDataValue("BvoKxValid", (Boolean)false, bReducedSet, colInfo);
                                    Boolean bKyValid = ExtractSQLiteRecordsDataValue("BvoKyValid", (Boolean)false, bReducedSet, colInfo);
                                    Boolean bKzValid = ExtractSQLiteRecordsDataValue("BvoKzValid", (Boolean)false, bReducedSet, colInfo);
                                    Boolean bBvoValid = ExtractSQLiteRecordsDataValue("BvoValid", (Boolean)false, bReducedSet, colInfo);
                                    double dFrequency = ExtractSQLiteRecordsDataValue("BvoFrequencyHz", (double)double.NaN, bReducedSet, colInfo);
                                    double dQBSum = ExtractSQLiteRecordsDataValue("BvoQBSum", (double)double.NaN, bReducedSet, colInfo);
                                    // Read as a byte and widened to int, then cast back to byte
                                    // when stored in the vector.
                                    int nGoodSamples = ExtractSQLiteRecordsDataValue("BvoGoodSamples", (byte)0, bReducedSet, colInfo);
                                    double dDirSD = ExtractSQLiteRecordsDataValue("BvoDirectionSD", (double)double.NaN, bReducedSet, colInfo);
                                    double dVoundVel = ExtractSQLiteRecordsDataValue("BvoSoundVelocity", (double)double.NaN, bReducedSet, colInfo);
                                    Boolean bBVOCali = ExtractSQLiteRecordsDataValue("BvoCalibrated", (Boolean)false, bReducedSet, colInfo);

                                    BeaconVectorObs beaconVectorObs = null;
                                    // The beacon vector is built only when the signal-to-noise
                                    // value is not NaN. Its components keep whatever values were
                                    // read, including NaN defaults.
                                    if (!double.IsNaN(dRatioV))
                                    {
                                        beaconVectorObs = new BeaconVectorObs();
                                        // Codes are cast into the enums without checking, so
                                        // unknown numbers pass through unchanged.
                                        beaconVectorObs.Diagnostics.CrossCorrelationValue = (int)nCrossCorrV;
                                        beaconVectorObs.Diagnostics.SignalToNoiseValue = dRatioV;
                                        beaconVectorObs.Diagnostics.AmplitudeValue = (int)nDecibelVtgV;
                                        beaconVectorObs.Diagnostics.InterferenceLevelValue = (int)nInterferenceLevelV;
                                        beaconVectorObs.Vector.TimeStamp = obsDataItem.TimeStamp;
                                        beaconVectorObs.Vector.Jx = dJx;
                                        beaconVectorObs.Vector.Jy = dJy;
                                        beaconVectorObs.Vector.Jz = dJz;
                                        beaconVectorObs.Vector.JxJyJz.ValidArray[0] = bKxValid;
                                        beaconVectorObs.Vector.JxJyJz.ValidArray[1] = bKyValid;
                                        beaconVectorObs.Vector.JxJyJz.ValidArray[2] = bKzValid;
                                        beaconVectorObs.Vector.JxJyValid = bBvoValid;
                                        beaconVectorObs.Vector.FrequencyHz = dFrequency;
                                        beaconVectorObs.Vector.QJSum = dQBSum;
                                        beaconVectorObs.Vector.GoodSamples = (byte)nGoodSamples;
                                        beaconVectorObs.Vector.DirectionSD = dDirSD;
                                        beaconVectorObs.SoundVelocity = dVoundVel;
                                        beaconVectorObs.Calibrated = bBVOCali;
                                    }

                                    // Both wrappers get UIDs with the same value, so the range and
                                    // LBL observations identify the same stored ObsUID; without
                                    // one, both are default-constructed.
                                    RangeObsUID uid = null;
                                    LBLRangeObsUID lblUid = null;
                                    if (obsDataItem.ObsUID != null)
                                    {
                                        uid = new RangeObsUID(obsDataItem.ObsUID.Value);
                                        lblUid = new LBLRangeObsUID(obsDataItem.ObsUID.Value);
                                    }
                                    else
                                    {
                                        uid = new RangeObsUID();
                                        lblUid = new LBLRangeObsUID();
                                    }
                                    // Same positional constructor as the SQL Server path; the slot
                                    // order and the final event ID must be kept.
                                    RangeObs obs = new RangeObs(uid, obsDataItem.SourceUID, obsDataItem.ParentUID, obsDataItem.AssocUID,
                                                                obsDataItem.TimeStamp, ttTime, bTravelTimeValid, dLevel, dRatio, dDoppler,
                                                                ttLength, ttSD,
                                                                replyingUIDs[0], nodeTATs[0], nodeTxAssocUIDs[0], nodeRxAssocUIDs[0],
                                                                replyingUIDs[1], nodeTATs[1], nodeTxAssocUIDs[1], nodeRxAssocUIDs[1],
                                                                replyingUIDs[2], nodeTATs[2], nodeTxAssocUIDs[2], nodeRxAssocUIDs[2],
                                                                replyingUIDs[3], nodeTATs[3], nodeTxAssocUIDs[3], nodeRxAssocUIDs[3],
                                                                nEventID);
                                    if (obs != null)
                                    {
                                        obs.FixNumber = obsDataItem.FixNumber;
                                        obs.CrossCorrelationValue = (int)nCrossCorr;
                                        obs.AmplitudeValue = (int)nDecibelVtg;
                                        obs.InterferenceLevelValue = (int)nInterferenceLevel;
                                        obs.BeaconVectorObs = beaconVectorObs;
                                        // Zero ticks means no transmission time was recorded, and
                                        // the RangeObs default is left in place.
                                        if (ntTimeOfTx != 0)
                                        {
                                            obs.TimeOfTransmission = new InstrumentTime(ntTimeOfTx, obs.TimeStamp.Originator);
                                        }
                                    }
                                    LBLRangeObs lblObs = new LBLRangeObs(lblUid, obsDataItem.SourceUID, obsDataItem.ParentUID, obsDataItem.AssocUID,
                                                                         obsDataItem.TimeStamp, obs, dDepth, dTemp);
                                    // A constructor never returns null in C#, so this check always
                                    // passes, and the fix number is always copied.
                                    if (lblObs != null)
                                    {
                                        lblObs.FixNumber = obsDataItem.FixNumber;
                                    }

                                    // Each converted row is wrapped with ctFirstRecordTimeStamp
                                    // and appended to the list that the buffer check below
                                    // inspects.
                                    RetrievedData.Add(new LoggerDataItem(lblObs, ctFirstRecordTimeStamp));
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex, "[LOG]:[LROL] Unexpected exception thrown when extracting obs data.", 51527);
                                }

                                // Same flush rule as the SQL Server reader. For example, with
                                // nBufferSize 4 and an empty starting list, batches fire after
                                // rows 4, 8 and 12, each adding 4 to the total.
                                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered)
                                {
                                    if (RetrievedData.Count == nBufferSize)
                                    {
                                        this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, itemTypeList, false));
                                        nTotalRecords += RetrievedData.Count - nRetrievedCount;
                                        RetrievedData = new List<ILoggerDataItem>();
                                        nRetrievedCount = 0;
                                    }
                                }
                            } // Whilst Reading
                        } // IF Reader has Data
                        // The reader is closed before the final event fires, and disposing the
                        // connection is left to the using block.
                        this.SQLiteReader.Close();
                        if (this.RxDataHandler != null)
                        {
                            if (bLastRepository == true)
                            {
                                // In modes other than LimitedBufferSize, this is the only event,
                                // and it carries every row. When bLastRepository is false, nothing
                                // fires, and the rows stay in RetrievedData for the next call.
                                this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, itemTypeList, true));
                            }
                            if (RetrievedData != null)
                            {
                                nTotalRecords += RetrievedData.Count - nRetrievedCount;
                            }
                        }
                    } // If Connection and Command are established
                }
            }
            catch (Exception ex)
            {
                // Failures while connecting, executing or closing are logged with event 51528. The
                // total tallied so far is returned, and rows already added remain in the caller's
                // list.
                WindowsEvent.Log(ex, "[LOG]:[LROL] Unexpected exception thrown when reading data.", 51528);
            }

            return nTotalRecords;
        }

        /// <summary>
        /// Builds the SQLite query with the same joins, filters, decimation and version-gated
        /// column groups as the T-SQL builder. It has no SET NOCOUNT prefix and always selects the
        /// nanosecond time columns. GetLIMIT's text is placed at the end instead of directly after
        /// SELECT.
        /// </summary>
        private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            string sSQL = "";

            try
            {
                System.Collections.Generic.List<string> WhereClauseList = new System.Collections.Generic.List<string>();

                string sSELECT = GetLIMIT(DataLimits);

                string sFIELDS = "";
                // A null Fields list selects every column the SQLite reader extracts; otherwise
                // GetSelectedColumnsSQL supplies the caller's columns.
                if (DataLimits.Fields == null)
                {
                    string sFixNumColumn = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        sFixNumColumn = " l.[FixNumber],";
                    }
    
                    string sBVOColumns = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        sBVOColumns = ", b.BvoCrossCorrelation, b.BvoDecibelVoltage, b.BvoSignalNoiseRatio, b.BvoInterferenceLevel, b.BvoKx, b.BvoKy, b.BvoKz, b.BvoKxValid, b.BvoKyValid, b.BvoKzValid, b.BvoValid, b.BvoFrequencyHz, b.BvoQBSum, b.BvoGoodSamples, b.BvoDirectionSD, b.BvoSoundVelocity, b.BvoCalibrated ";
                    }

                    string sRangeObsColumns = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        sRangeObsColumns = " r.CrossCorrelation, r.DecibelVoltage, r.InterferenceLevel,";
                    }
    
                    string sTimeOfTX = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        sTimeOfTX = " r.TimeOfTransmission, ";
                    }

                    // The time columns are fixed to TimeStamp, TimeStampNanoSeconds and
                    // PtpTimeStampNanoSeconds, the same time columns SQLiteBulkInsert writes. The
                    // optional fragments carry their own commas, so the list stays well formed in
                    // every combination.
                    sFIELDS = " l.ObsUID, l.SourceUID, l.SourceUIDType, l.ParentUID, l.ParentUIDType, l.AssocUID, l.[TimeStamp], l.[TimeStampNanoSeconds], l.[PtpTimeStampNanoSeconds]," + sFixNumColumn + " l.Depth, l.Temperature, l.EventID, r.TravelTime, r.TravelTimeValid, r.SignalLevel, r.SignalNoiseRatio, r.Doppler, r.PulseLength, r.RangeSD," + sRangeObsColumns + sTimeOfTX + " n.NodeID1, n.TAT1, n.TxAssocUID1, n.RxAssocUID1, n.NodeID2, n.TAT2, n.TxAssocUID2, n.RxAssocUID2, n.NodeID3, n.TAT3, n.TxAssocUID3, n.RxAssocUID3, n.NodeID4, n.TAT4, n.TxAssocUID4, n.RxAssocUID4 " + sBVOColumns;
                }
                else
                {
                    sFIELDS = GetSelectedColumnsSQL(DataLimits);
                }

                // 2017-08-21 ... BeaconVectorObs Data retrieval ...
                string sBVOTableJoin = "";
                // The join is added under the same version test as the default BVO columns, so
                // alias b exists whenever those columns are selected.
                if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                {
                    sBVOTableJoin = "LEFT OUTER JOIN BeaconVectorObs b ON l.ObsUID = b.ObsUID ";
                }

                string sSELECTFIELDS = "SELECT " + sFIELDS;
                // The same join layout as SQL Server: inner joins drop LBL rows that lack a
                // RangeObs or Nodes row, and the outer join keeps rows without a beacon vector.
                string sFROM = "FROM LBLRangeObs l JOIN RangeObs r ON l.ObsUID = r.ObsUID JOIN Nodes n ON l.ObsUID = n.ObsUID " + sBVOTableJoin;
                // The date filter comes from GenerateSQLiteWhereDateClause, again with alias l.
                string SQLDateClause = this.GenerateSQLiteWhereDateClause(DataLimits, "l");
                AddWhereClauseToList(ref WhereClauseList, SQLDateClause);
                string SelectedSources = this.GetSelectedSources(Sources);
                AddWhereClauseToList(ref WhereClauseList, SelectedSources);
                string SelectedParents = this.GetSelectedParents(Parents);
                AddWhereClauseToList(ref WhereClauseList, SelectedParents);
                string SelectedAssociations = this.GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref WhereClauseList, SelectedAssociations);
                string LBLRgeDecimationSQL = GetLBLRgeDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref WhereClauseList, LBLRgeDecimationSQL);
                string WhereClause = GetWhereClauseFromList(WhereClauseList); // ends with " AND " so don't need to tag anything on
                string OrderBy = GetOrderBySQL(DataLimits, "l.");

                // The clauses are joined as SELECT, FROM with joins, WHERE, ORDER BY, then
                // GetLIMIT's text. That last place is where SQLite accepts a LIMIT clause, after
                // ORDER BY.
                sSQL = sSELECTFIELDS + sFROM + WhereClause + OrderBy + " " + sSELECT;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // On failure, an empty string is returned after the exception is logged.
            return sSQL;
        }
    }
}
