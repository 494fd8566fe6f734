/*
 * Reads and writes combined USBL range observations, each stored as rows in the USBLRangeObs,
 * RangeObs, USBLVectorObs and Nodes tables, plus an optional BeaconVectorObs row, all keyed by one
 * ObsUID. ReadData and GenerateSQLStatement check RepositoryType and hand off to a SQL Server pair
 * or a SQLite pair of methods. The generator builds a joined query whose columns depend on schema
 * version checks. The reader rebuilds a RangeObs, a USBLVectorObs and an optional BeaconVectorObs
 * from each row and wraps them in one USBLRangeObs. Results are streamed in batches through
 * RxDataHandler. SQLiteBulkInsert does the reverse inside the caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Threading;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// inherits <see cref="DataItemLog">DataItemLog</see> class to add functionality to handle <see cref="USBLRangeObs">USBLRangeObs</see> reading and writing
    /// </summary>
    [Serializable()]
    internal class USBLRangeObsLog : DataItemLog
    {
        #region constructors

        /// <summary>
        /// Create a log for the given repository, optionally subscribing a handler for received data
        /// </summary>
        public USBLRangeObsLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // A null handler is allowed: the log is then built with no subscriber, and ReadData
            // still fills the list passed by ref. A non-null handler is subscribed once, here,
            // with the argument 0. That subscriber then gets every batch fired by
            // ReadSQLServerData or ReadSQLiteData during this object's lifetime.
            if (receivedDataHandler != null)
            {
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
            }
        }

        /// <summary>
        /// This is the constructor for writing. It gives the base class an open SQLite connection
        /// and transaction. SQLiteBulkInsert runs all five of its insert commands through the
        /// inherited SQLiteCon and SQLiteTrans, so the caller keeps ownership of both and must
        /// commit or roll back after the insert returns.
        /// </summary>
        public USBLRangeObsLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        { }

        #endregion

        #region public override methods

        /// <summary>
        /// Read <see cref="USBLRangeObs">USBLRangeObs</see> data from a repository
        /// </summary>
        /// <param name="sSQL"></param>
        /// <param name="RetMethod"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="bLastRepository"></param>
        /// <param name="bReducedSet"></param>
        /// <param name="RetrievedData"></param>
        /// <returns></returns>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // Counts only the observations this call adds, as reported by the backend reader. It
            // stays 0 when RepositoryType is neither SQL Server nor SQLite. In that case
            // RetrievedData is left exactly as the caller passed it.
            int nReadCount = 0;
            try
            {
                // Only two repository kinds are handled. Any other RepositoryType value falls
                // through both branches, with no read and no error logged.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    nReadCount = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    nReadCount = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception e)
            {
                // Each backend reader already catches and logs its own failures. This outer catch
                // only covers the dispatch itself, so ReadData never throws for read errors and
                // returns whatever count was reached, usually 0.
                WindowsEvent.Log(e, "[LOG]:[UROL] Unexpected exception thrown when reading data.", 51619);
            }
            return nReadCount;
        }

        /// <summary>
        /// Return a SQL read statement for reading <see cref="USBLRangeObs">USBLRangeObs</see> data
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <param name="CumulativeDataCount"></param>
        /// <returns></returns>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // An empty string is the failure value. It is returned for an unknown RepositoryType
            // and when generation throws, so callers should test for an empty string before
            // executing it.
            string sSQL = "";
            try
            {
                // The dialects differ in how a row cap is written: SQL Server uses TOP after
                // SELECT, and SQLite uses LIMIT at the end. This is why each repository type needs
                // its own generator rather than one shared string.
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    sSQL = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    sSQL = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
            }
            catch (Exception eX)
            {
                WindowsEvent.Log(eX);
            }
            return sSQL;
        }

        /// <summary>
        /// Return a SQL read statement for counting <see cref="USBLRangeObs">USBLRangeObs</see> data
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // The count query is built entirely by the base overload. It only receives the root
            // table name, so it filters on USBLRangeObs alone and does not join the vector, range,
            // node or beacon tables used by the read query.
            return GenerateCountSQLStatement("USBLRangeObs", Sources, Parents, Associations, DataLimits);
        }

        #endregion

        #region SQL Server

        /// <summary>
        /// Read <see cref="USBLRangeObs">USBLRangeObs</see> data from a SQL Server repository
        /// </summary>
        /// <param name="sSQL"></param>
        /// <param name="RetMethod"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="bLastRepository"></param>
        /// <param name="bReducedSet"></param>
        /// <param name="RetrievedData"></param>
        /// <returns></returns>
        private int ReadSQLServerData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // nReadCount accumulates the rows added during this call. nRetrievedDataCount is the
            // baseline of rows that were already in the list. Example: the list arrives with 3
            // items and nBufferSize is 10. After 7 rows the list holds 10, a batch fires and 10 -
            // 3 = 7 is counted. The list and baseline then reset, and 4 later rows add 4, giving
            // 11.
            int nReadCount = 0;
            int nRetrievedDataCount = 0;
            // A null list means there is nothing to carry over, so the baseline stays 0. The list
            // is only created later, once the reader reports rows.
            if (RetrievedData != null)
            {
                nRetrievedDataCount = RetrievedData.Count;
            }
            try
            {
                // The new connection is assigned to the inherited Connection field, so it replaces
                // whatever that field held. The using block disposes it on every exit path,
                // including exceptions thrown part way through the row loop.
                using (Connection = new SqlConnection(ConnectionString))
                {
                    // Command and Reader are inherited fields shared with the base class. They are
                    // overwritten on each call, and the command is bound to the connection before
                    // it is opened.
                    Command = new SqlCommand();
                    if (Connection != null && Command != null)
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // SqlCommand measures CommandTimeout in seconds. A query that runs for
                        // more than 60 seconds throws, and the outer catch logs it, so a long date
                        // range can return 0 rows instead of a partial set.
                        Command.CommandTimeout = 60;

                        // Every batch fired by this method is tagged with this one-entry list.
                        // Subscribers can tell the payload holds only USBLRangeObs items, even
                        // though each one contains range, vector and beacon parts.
                        List<DataItemType> lIncludedObservations = new List<DataItemType>();
                        lIncludedObservations.Add(DataItemType.USBLRangeObs);

                        Connection.Open();
                        // If ExecuteReader throws, for example on a bad statement from
                        // GenerateTSQLStatement, control jumps to the outer catch. No batch is
                        // fired and the method returns 0.
                        Reader = Command.ExecuteReader();
                        // With no rows, the row loop is skipped and the list is not created. A
                        // caller that passed null can still get null back, and on the last
                        // repository that null is fired as the final batch.
                        if (Reader.HasRows)
                        {
                            // The list is created lazily, so it only exists when at least one row
                            // came back. The new list flows back to the caller through the ref
                            // parameter.
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // This map of reader column names is built once per query and passed
                            // to every extractor call below. Each lookup then uses the map rather
                            // than asking the reader for its schema again on every field.
                            Dictionary<string, string> dicDataReaderColumnNames = GetRetrievedDataColumnInfo();

                            // One DataItem is reused for every row. ExtractRecordsDataItem
                            // overwrites its ObsUID, source, parent, association, time and
                            // FixNumber before they are read into the objects built for that row.
                            DataItem KxKyKzItem = new DataItem();
                            // timeStamp is an out value from ExtractRecordsDataItem and is
                            // refreshed on every row. It becomes the logger timestamp attached to
                            // each LoggerDataItem, kept apart from the observation's own
                            // TimeStamp.
                            CommonTime timeStamp = CommonTime.MinValue;

                            #region while loop
                            // The loop is forward-only. Each row becomes one USBLRangeObs, and the
                            // batch check after the parse runs for every row, even one that failed
                            // to parse.
                            while (Reader.Read())
                            {
                                // The final DataItemType.UnknownDataItemType argument is passed unchanged from
                                // the start. This header read sits outside the per-row try, so a
                                // failure here ends the whole loop and goes to the outer catch,
                                // not just this row.
                                ExtractRecordsDataItem(KxKyKzItem, bReducedSet, dicDataReaderColumnNames, out timeStamp, DataItemType.UnknownDataItemType);

                                // Each row in the reader response contains blocks data from multiple sources
                                // ensure that any issues with one block of data doesn't impact other blocks of data

                                #region [00-24] Parse Range Observation

                                try
                                {
                                    // Roll and pitch default to NaN, so a missing or null value
                                    // stays distinct from a true zero. The other numeric fields
                                    // below default to 0.0. The SQLite reader uses 0.0 for roll
                                    // and pitch.
                                    double dfInternalRoll = ExtractRecordsDataValue("InternalRoll", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    double dfInternalPitch = ExtractRecordsDataValue("InternalPitch", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    // The EventID read here is passed to both the RangeObs and the
                                    // USBLRangeObs constructors, so both parts carry the same
                                    // event number.
                                    int nUSBLRangeObsEventID = ExtractRecordsDataValue("EventID", 0, bReducedSet, dicDataReaderColumnNames);
                                    double dfKx = ExtractRecordsDataValue("Kx", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfKy = ExtractRecordsDataValue("Ky", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfKz = ExtractRecordsDataValue("Kz", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    bool boKxValid = ExtractRecordsDataValue("KxValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boKyValid = ExtractRecordsDataValue("KyValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boKzValid = ExtractRecordsDataValue("KzValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boValid = ExtractRecordsDataValue("Valid", false, bReducedSet, dicDataReaderColumnNames);
                                    double dfFrequencyHz = ExtractRecordsDataValue("FrequencyHz", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfQBSum = ExtractRecordsDataValue("QBSum", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    // The generic default is a byte, so GoodSamples is read as a
                                    // byte and then widened to int. The USBLVectorObs constructor
                                    // receives it as an int.
                                    int nGoodSamples = ExtractRecordsDataValue("GoodSamples", (byte)0, bReducedSet, dicDataReaderColumnNames);
                                    double dfDirectionSD = ExtractRecordsDataValue("DirectionSD", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    // TravelTime, PulseLength and RangeSD are stored as raw
                                    // TimeSpan tick counts in long columns. SQLiteBulkInsert
                                    // writes them the same way from the .Ticks properties, so the
                                    // values round-trip without any change of units.
                                    long lTravelTimeTicks = ExtractRecordsDataValue("TravelTime", (long)0, bReducedSet, dicDataReaderColumnNames);
                                    bool boTravelTimeValid = ExtractRecordsDataValue("TravelTimeValid", false, bReducedSet, dicDataReaderColumnNames);
                                    double dfSignalLevel = ExtractRecordsDataValue("SignalLevel", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfSignalNoiseRatio = ExtractRecordsDataValue("SignalNoiseRatio", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfDoppler = ExtractRecordsDataValue("Doppler", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    long lPulseLengthTicks = ExtractRecordsDataValue("PulseLength", (long)0, bReducedSet, dicDataReaderColumnNames);
                                    long lRangeSDTicks = ExtractRecordsDataValue("RangeSD", (long)0, bReducedSet, dicDataReaderColumnNames);
                                    int nCCAmp = ExtractRecordsDataValue("CrossCorrelation", 0, bReducedSet, dicDataReaderColumnNames);
                                    int nDBAmp = ExtractRecordsDataValue("DecibelVoltage", 0, bReducedSet, dicDataReaderColumnNames);
                                    int nILAmp = ExtractRecordsDataValue("InterferenceLevel", 0, bReducedSet, dicDataReaderColumnNames);
                                    // A TimeOfTransmission of 0 is treated below as "no
                                    // transmission time". The 0 default therefore keeps schemas
                                    // without that column from setting a bogus value.
                                    long lTOT = ExtractRecordsDataValue("TimeOfTransmission", (long)0, bReducedSet, dicDataReaderColumnNames);
                                    double dfSurfaceSV = ExtractRecordsDataValue("SurfaceSV", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    double dfColumnSV = ExtractRecordsDataValue("ColumnSV", double.NaN, bReducedSet, dicDataReaderColumnNames);

                                    // One TimeSpan tick is 100 ns. A stored travel time of 10,000
                                    // ticks therefore becomes 1 ms here, and a RangeSD of 500
                                    // ticks becomes 50 µs.
                                    TimeSpan rangeObsTT = new TimeSpan(lTravelTimeTicks);
                                    TimeSpan rangeObsPulseLength = new TimeSpan(lPulseLengthTicks);
                                    TimeSpan rangeObsRangeSD = new TimeSpan(lRangeSDTicks);

                                    // Exactly four node slots are always built, in column order 1
                                    // to 4. The RangeObs constructor below reads indices 0 to 3
                                    // from each list, so all four lists must keep four entries
                                    // even when a slot is empty.
                                    List<DeviceUID> rangeObsNodeIDs = new List<DeviceUID>();
                                    rangeObsNodeIDs.Add(ExtractNullableDeviceUID("NodeID1", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeIDs.Add(ExtractNullableDeviceUID("NodeID2", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeIDs.Add(ExtractNullableDeviceUID("NodeID3", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeIDs.Add(ExtractNullableDeviceUID("NodeID4", bReducedSet, dicDataReaderColumnNames));

                                    List<TimeSpan> rangeObsNodeTAT = new List<TimeSpan>();
                                    // The nullable extractors give each empty slot a value the
                                    // RangeObs constructor can take. This lets rows with fewer
                                    // than four nodes still build without a special case.
                                    rangeObsNodeTAT.Add(ExtractNullableTimeSpan("TAT1", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeTAT.Add(ExtractNullableTimeSpan("TAT2", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeTAT.Add(ExtractNullableTimeSpan("TAT3", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeTAT.Add(ExtractNullableTimeSpan("TAT4", bReducedSet, dicDataReaderColumnNames));

                                    List<AssociationUID> rangeObsTxAssocIDs = new List<AssociationUID>();
                                    // Transmit and receive association IDs are kept in separate
                                    // lists but indexed in step. Slot n of the node ID, TAT, Tx
                                    // and Rx lists together describe one node.
                                    rangeObsTxAssocIDs.Add(ExtractNullableAssociationUID("TxAssocUID1", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsTxAssocIDs.Add(ExtractNullableAssociationUID("TxAssocUID2", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsTxAssocIDs.Add(ExtractNullableAssociationUID("TxAssocUID3", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsTxAssocIDs.Add(ExtractNullableAssociationUID("TxAssocUID4", bReducedSet, dicDataReaderColumnNames));

                                    List<AssociationUID> rangeObsRxAssocIDs = new List<AssociationUID>();
                                    rangeObsRxAssocIDs.Add(ExtractNullableAssociationUID("RxAssocUID1", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsRxAssocIDs.Add(ExtractNullableAssociationUID("RxAssocUID2", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsRxAssocIDs.Add(ExtractNullableAssociationUID("RxAssocUID3", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsRxAssocIDs.Add(ExtractNullableAssociationUID("RxAssocUID4", bReducedSet, dicDataReaderColumnNames));

                                    // All three UID objects wrap the same ObsUID value. This
                                    // matches the storage layout, where every table row for one
                                    // observation shares that ObsUID and the query joins on it.
                                    RangeObsUID rangeUIDObj = new RangeObsUID(KxKyKzItem.ObsUID.Value);
                                    USBLVectorObsUID vectorUIDObj = new USBLVectorObsUID(KxKyKzItem.ObsUID.Value);
                                    USBLRangeObsUID combinedUIDObj = new USBLRangeObsUID(KxKyKzItem.ObsUID.Value);

                                    // Beacon Vector

                                    int nBvoCCAmp = ExtractRecordsDataValue("BvoCrossCorrelation", 0, bReducedSet, dicDataReaderColumnNames);
                                    // The beacon fields default to NaN or false rather than 0. An
                                    // observation with no BeaconVectorObs row, which the LEFT
                                    // OUTER JOIN leaves without beacon values, can then be told
                                    // apart from a real reading.
                                    int nBvoDBAmp = ExtractRecordsDataValue("BvoDecibelVoltage", 0, bReducedSet, dicDataReaderColumnNames);
                                    double dfBvoSignalNoiseRatio = ExtractRecordsDataValue("BvoSignalNoiseRatio", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    int nBvoInterferenceLevel = ExtractRecordsDataValue("BvoInterferenceLevel", 0, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoKx = ExtractRecordsDataValue("BvoKx", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoKy = ExtractRecordsDataValue("BvoKy", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoKz = ExtractRecordsDataValue("BvoKz", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    bool boBvoKxValid = ExtractRecordsDataValue("BvoKxValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boBvoKyValid = ExtractRecordsDataValue("BvoKyValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boBvoKzValid = ExtractRecordsDataValue("BvoKzValid", false, bReducedSet, dicDataReaderColumnNames);
                                    // BvoValid maps to the beacon vector's JxJyValid flag, kept
                                    // separate from the three per-axis flags read just above.
                                    bool boBvoValid = ExtractRecordsDataValue("BvoValid", false, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoFrequencyHz = ExtractRecordsDataValue("BvoFrequencyHz", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoQBSum = ExtractRecordsDataValue("BvoQBSum", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    int nBvoGoodSamples = ExtractRecordsDataValue("BvoGoodSamples", (byte)0, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoDirectionSD = ExtractRecordsDataValue("BvoDirectionSD", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    // Sound velocity and the calibrated flag belong to the beacon
                                    // observation itself, not to its Vector. This matches how they
                                    // are set on beaconObj below.
                                    double dBvoSoundVelocity = ExtractRecordsDataValue("BvoSoundVelocity", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    bool boBvoCalibrated = ExtractRecordsDataValue("BvoCalibrated", false, bReducedSet, dicDataReaderColumnNames);

                                    // beaconObj stays null unless the test below passes. A null
                                    // BeaconVectorObs on the RangeObs is how later code, including
                                    // SQLiteBulkInsert, knows to skip the beacon table for this
                                    // observation.
                                    BeaconVectorObs beaconObj = null;
                                    // Only the signal-to-noise ratio decides whether a beacon is
                                    // present. If that single value is NaN, no beacon is built,
                                    // even when the other beacon columns hold numbers.
                                    if (double.IsNaN(dfBvoSignalNoiseRatio) == false)
                                    {
                                        beaconObj = new BeaconVectorObs();
                                        beaconObj.Diagnostics.CrossCorrelationValue = nBvoCCAmp;
                                        beaconObj.Diagnostics.SignalToNoiseValue = dfBvoSignalNoiseRatio;
                                        beaconObj.Diagnostics.AmplitudeValue = nBvoDBAmp;
                                        beaconObj.Diagnostics.InterferenceLevelValue = nBvoInterferenceLevel;
                                        // The beacon vector is stamped with the row's observation
                                        // time, because the beacon table has no timestamp column
                                        // of its own in this query.
                                        beaconObj.Vector.TimeStamp = KxKyKzItem.TimeStamp;
                                        beaconObj.Vector.Jx = dBvoKx;
                                        beaconObj.Vector.Jy = dBvoKy;
                                        beaconObj.Vector.Jz = dBvoKz;
                                        // ValidArray is indexed 0, 1 and 2 for the x, y and z
                                        // axes. SQLiteBulkInsert writes these same indices back,
                                        // after checking the array length.
                                        beaconObj.Vector.JxJyJz.ValidArray[0] = boBvoKxValid;
                                        beaconObj.Vector.JxJyJz.ValidArray[1] = boBvoKyValid;
                                        beaconObj.Vector.JxJyJz.ValidArray[2] = boBvoKzValid;
                                        beaconObj.Vector.JxJyValid = boBvoValid;
                                        beaconObj.Vector.FrequencyHz = dBvoFrequencyHz;
                                        beaconObj.Vector.QJSum = dBvoQBSum;
                                        beaconObj.Vector.GoodSamples = nBvoGoodSamples;
                                        beaconObj.Vector.DirectionSD = dBvoDirectionSD;
                                        beaconObj.SoundVelocity = dBvoSoundVelocity;
                                        beaconObj.Calibrated = boBvoCalibrated;
                                    }


                                    // Add the Range Observation            
                                    RangeObs rangeObj = new RangeObs(rangeUIDObj,
                                        KxKyKzItem.SourceUID,
                                        KxKyKzItem.ParentUID,
                                        KxKyKzItem.AssocUID,
                                        KxKyKzItem.TimeStamp,
                                        rangeObsTT,
                                        boTravelTimeValid,
                                        dfSignalLevel,
                                        dfSignalNoiseRatio,
                                        dfDoppler,
                                        rangeObsPulseLength,
                                        rangeObsRangeSD,
                                        rangeObsNodeIDs[0], rangeObsNodeTAT[0], rangeObsTxAssocIDs[0], rangeObsRxAssocIDs[0],
                                        rangeObsNodeIDs[1], rangeObsNodeTAT[1], rangeObsTxAssocIDs[1], rangeObsRxAssocIDs[1],
                                        rangeObsNodeIDs[2], rangeObsNodeTAT[2], rangeObsTxAssocIDs[2], rangeObsRxAssocIDs[2],
                                        rangeObsNodeIDs[3], rangeObsNodeTAT[3], rangeObsTxAssocIDs[3], rangeObsRxAssocIDs[3], nUSBLRangeObsEventID);
                                    // The constructor cannot take these values, so they are set
                                    // afterwards. Only this SQL Server path sets SurfaceSV and
                                    // ColumnSV; the SQLite reader leaves them at whatever RangeObs
                                    // holds by default.
                                    if (rangeObj != null)
                                    {
                                        rangeObj.SurfaceSV = dfSurfaceSV;
                                        rangeObj.ColumnSV = dfColumnSV;
                                        rangeObj.FixNumber = KxKyKzItem.FixNumber;
                                        rangeObj.CrossCorrelationValue = nCCAmp;
                                        rangeObj.AmplitudeValue = nDBAmp;
                                        rangeObj.InterferenceLevelValue = nILAmp;
                                        // The beacon object, or null, hangs off the RangeObs
                                        // rather than the combined observation. SQLiteBulkInsert
                                        // reads it back through usblrangeobs.BeaconVectorObs.
                                        rangeObj.BeaconVectorObs = beaconObj;
                                        // A zero TimeOfTransmission means none was recorded.
                                        // Example: lTOT of 0 leaves the property untouched, while
                                        // any other tick count is turned into an InstrumentTime.
                                        if (lTOT != 0)
                                        {
                                            // The transmission time reuses the originator of the
                                            // observation's own timestamp, so both times are on
                                            // the same clock.
                                            rangeObj.TimeOfTransmission = new InstrumentTime(lTOT, rangeObj.TimeStamp.Originator);
                                        }
                                    }

                                    // The vector part gets its own UID wrapper and the same
                                    // source, parent, association and time as the range part. Both
                                    // parts therefore refer to one observation.
                                    USBLVectorObs vectorObj = new USBLVectorObs(vectorUIDObj,
                                        KxKyKzItem.SourceUID,
                                        KxKyKzItem.ParentUID,
                                        KxKyKzItem.AssocUID,
                                        KxKyKzItem.TimeStamp,
                                        dfKx,
                                        dfKy,
                                        dfKz,
                                        boKxValid,
                                        boKyValid,
                                        boKzValid,
                                        dfFrequencyHz,
                                        dfQBSum,
                                        nGoodSamples,
                                        dfDirectionSD);
                                    if (vectorObj != null)
                                    {
                                        vectorObj.FixNumber = KxKyKzItem.FixNumber;
                                    }

                                    // Note the constructor order: pitch comes before roll, the
                                    // reverse of the order they were extracted in. Swapping these
                                    // arguments would silently exchange the two attitude values.
                                    USBLRangeObs usblRangeObj = new USBLRangeObs(combinedUIDObj,
                                        KxKyKzItem.SourceUID,
                                        KxKyKzItem.ParentUID,
                                        KxKyKzItem.AssocUID,
                                        KxKyKzItem.TimeStamp,
                                        rangeObj,
                                        vectorObj,
                                        dfInternalPitch,
                                        dfInternalRoll,
                                        nUSBLRangeObsEventID);
                                    if (usblRangeObj != null)
                                    {
                                        // FixNumber is set on all three objects separately. The
                                        // same value is also written to each of the three tables
                                        // during a bulk insert.
                                        usblRangeObj.FixNumber = KxKyKzItem.FixNumber;
                                        // The item is only added after every part built without an
                                        // exception. The logger timestamp from
                                        // ExtractRecordsDataItem goes with it, separate from the
                                        // observation's own time.
                                        RetrievedData.Add(new LoggerDataItem(usblRangeObj, timeStamp));
                                    }
                                }
                                catch (Exception eX)
                                {
                                    // A failed row is logged with its own event ID and dropped,
                                    // and nothing is added for it. The loop goes on to the next
                                    // row, and the batch check below still runs.
                                    WindowsEvent.Log(eX, "[LOG]:[UROL] Unexpected exception thrown when extracting obs data.", 51618);
                                }
                                #endregion


                                // Batches fire only when streaming, with a subscriber, and when
                                // the list size equals nBufferSize exactly. Example: with a buffer
                                // of 100, the 100th added item triggers a fire. A list that
                                // arrives already holding more than nBufferSize never matches, so
                                // it grows until the final fire.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    // The false flag marks a batch that is not the last one. The
                                    // list itself is handed to subscribers along with the
                                    // included-type tag.
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, lIncludedObservations, false));
                                    nReadCount += RetrievedData.Count - nRetrievedDataCount; // Only take into account newly added data
                                    // A fresh list replaces the one just fired, so later rows
                                    // never change the batch the subscriber received. The baseline
                                    // drops to 0 because the carried-over rows were counted in
                                    // this batch.
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nRetrievedDataCount = 0;
                                }

                            } // Next row in reader response
                            #endregion
                        }

                        // The reader is closed before the final fire and the tally. The connection
                        // itself stays open until it is closed and disposed at the end of the
                        // using block.
                        Reader.Close();

                        // The remaining rows are counted only inside this branch. When
                        // RxDataHandler is null, rows are still added to RetrievedData but the
                        // returned count does not include them.
                        if (RxDataHandler != null)
                        {
                            // When this is not the last repository, the leftover partial batch is
                            // not fired. It stays in RetrievedData and returns to the caller by
                            // ref, so the next repository's read continues filling it and counts
                            // only what it adds.
                            if (bLastRepository)
                            {
                                // The true flag marks the end of the data. This fire happens on
                                // the last repository even when no rows matched, in which case
                                // RetrievedData may be empty or null.
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, lIncludedObservations, true));
                            }

                            if (RetrievedData != null)
                            {
                                nReadCount += RetrievedData.Count - nRetrievedDataCount; // Only take into account newly added data
                            }
                        }
                    }
                    Connection.Close();
                }
            }
            catch (Exception e)
            {
                // Any failure after the connection is opened ends here. The count already built up
                // from fired batches is returned, and rows added since the last fire stay
                // uncounted in RetrievedData.
                WindowsEvent.Log(e, "[LOG]:[UROL] Unexpected exception thrown when reading data.", 51619);
            }
            return nReadCount;
        }

        /// <summary>
        /// Generate a SQL Server T-SQL Statement for reading <see cref="USBLRangeObs">USBLRangeObs</see> data
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <param name="CumulativeDataCount"></param>
        /// <returns></returns>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // The result is assembled as SET NOCOUNT, SELECT with TOP, the field list, FROM with
            // joins, WHERE and ORDER BY. The order of these pieces matters because TOP must
            // directly follow SELECT in T-SQL.
            string sSQL = "";
            try
            {
                List<string> lWhereClauses = new List<string>();
                // GetTopN gives the T-SQL row cap from DataLimits. It is placed right after
                // SELECT, unlike the SQLite generator, which appends LIMIT at the very end.
                string sTop = GetTopN(DataLimits); // If user has <see cref="ReadDataLimits">ReadDataLimits</see> applied use them
                // SET NOCOUNT ON stops SQL Server sending row-count messages. Only the SELECT
                // result set then comes back to ExecuteReader.
                string sSELECT = "SET NOCOUNT ON ";
                string sFields = "";
                // With no explicit field list, the full column set is built to match the names
                // ReadSQLServerData extracts. When DataLimits.Fields is set, the caller's chosen
                // columns are used instead and missing values fall back to the extractor defaults.
                if (DataLimits.Fields == null)
                {
                    // Each optional fragment starts empty and is only filled by its version check.
                    // A skipped fragment then adds nothing to the list, and the surrounding commas
                    // still line up.
                    string sFixNumberFld = "";
                    string sBeaconVectorFields = "";
                    string sDiagnosticsFields = "";
                    string sJxJyValidFields = "";
                    string sTimeOfTransmFld = "";

                    // The field list is gated on CompareVersionNumbers of a fixed version against
                    // DataLimits.SchemaVersion being zero or positive. The same test, against
                    // other fixed versions, controls each later optional column group.
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        sFixNumberFld = " u.[FixNumber],";
                    }
                    // One check adds three groups together: the beacon columns, the range
                    // diagnostics and the per-axis vector valid flags. The beacon join below uses
                    // the same version, so b.* is only selected when the table is joined.
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        sBeaconVectorFields = ", b.BvoCrossCorrelation, b.BvoDecibelVoltage, b.BvoSignalNoiseRatio, b.BvoInterferenceLevel, b.BvoKx, b.BvoKy, b.BvoKz, b.BvoKxValid, b.BvoKyValid, b.BvoKzValid, b.BvoValid, ";
                        sBeaconVectorFields += "b.BvoFrequencyHz, b.BvoQBSum, b.BvoGoodSamples, b.BvoDirectionSD, b.BvoSoundVelocity, b.BvoCalibrated ";
                        sDiagnosticsFields = " r.CrossCorrelation, r.DecibelVoltage, r.InterferenceLevel,";
                        sJxJyValidFields = " v.KxValid, v.KyValid, v.KzValid,";
                    }
                    // TimeOfTransmission has its own version step. Its fragment ends with a comma
                    // and space so it can sit straight before v.Valid.
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.20", DataLimits.SchemaVersion) >= 0)
                    {
                        sTimeOfTransmFld = " r.TimeOfTransmission, ";
                    }
                    // These identity columns are always selected. ExtractRecordsDataItem reads
                    // them into the reused DataItem for each row.
                    sFields = " u.ObsUID, u.SourceUID, u.SourceUIDType, u.ParentUID, u.ParentUIDType, u.AssocUID, ";
                    // This timestamp check compares against this.Repository.Version.SchemaVersion,
                    // while the checks above use DataLimits.SchemaVersion. Schemas that pass get
                    // the ticks-and-originator time columns plus SurfaceSV and ColumnSV; the rest
                    // get the nanosecond columns.
                    if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
                    {
                        sFields += " u.[TimeStamp], u.[CommonTimeStampTicks], u.[InstrumentTimeStampTicks], u.[TimeOriginatorUID],";
                        sFields += " r.SurfaceSV, r.ColumnSV,";
                    }
                    else
                    {
                        sFields += " u.[TimeStamp], u.[TimeStampNanoSeconds], u.[PtpTimeStampNanoSeconds],";
                    }
                    // The fragments are joined so each ends with a comma that the next piece
                    // expects. Example: with every check passing, the text runs "...,
                    // u.[FixNumber], u.InternalRoll, ..., v.Kz, v.KxValid, v.KyValid, v.KzValid,
                    // r.TimeOfTransmission, v.Valid, ...".
                    sFields += sFixNumberFld + " u.InternalRoll, u.InternalPitch, u.EventID, v.Kx, v.Ky, v.Kz,";
                    sFields += sJxJyValidFields + sTimeOfTransmFld + " v.Valid, v.FrequencyHz, v.QBSum, v.GoodSamples, v.DirectionSD, r.TravelTime, r.TravelTimeValid, r.SignalLevel, r.SignalNoiseRatio, r.Doppler, r.PulseLength, r.RangeSD,";
                    // The node list ends with no comma, so the beacon fragment starts with ", ".
                    // With the beacon check failing, the last selected column is n.RxAssocUID4 and
                    // FROM follows.
                    sFields += sDiagnosticsFields + " n.NodeID1, n.TAT1, n.TxAssocUID1, n.RxAssocUID1, n.NodeID2, n.TAT2, n.TxAssocUID2, n.RxAssocUID2, n.NodeID3, n.TAT3, n.TxAssocUID3, n.RxAssocUID3, n.NodeID4, n.TAT4, n.TxAssocUID4, n.RxAssocUID4 " + sBeaconVectorFields;
                }
                else
                {
                    // The custom column list only replaces the SELECT list. The joins and filters
                    // below still apply, so the columns it names must come from the u, v, r, n or
                    // b aliases.
                    sFields = GetSelectedColumnsSQL(DataLimits);
                }
                string sBeaconVectorTables = "";
                // The beacon table is joined only when its schema version passes. LEFT OUTER keeps
                // observations that have no beacon row and returns NULL beacon columns for them.
                if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                {
                    sBeaconVectorTables = "LEFT OUTER JOIN BeaconVectorObs b ON u.ObsUID = b.ObsUID ";
                }
                string selectStr = "SELECT " + sTop + sFields;
                // The vector, range and node tables use inner joins. An observation missing a row
                // in any of them is dropped from the results entirely, while the beacon join alone
                // can be missing.
                string fromStr = "FROM USBLRangeObs u JOIN USBLVectorObs v ON u.ObsUID = v.ObsUID JOIN RangeObs r ON u.ObsUID = r.ObsUID JOIN Nodes n ON u.ObsUID = n.ObsUID " + sBeaconVectorTables;

                // Date limits are applied to the alias u, so filtering uses the USBLRangeObs
                // timestamp columns rather than those of the joined tables.
                string sDate = GenerateTSQLWhereDateClause(DataLimits, "u", false);
                AddWhereClauseToList(ref lWhereClauses, sDate);

                // Each filter is built separately and added to one list. GetWhereClauseFromList
                // then joins them into the final WHERE text.
                string sSources = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref lWhereClauses, sSources);
                string sParents = GetSelectedParents(Parents);
                AddWhereClauseToList(ref lWhereClauses, sParents);
                string sAssociations = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref lWhereClauses, sAssociations);
                // Decimation depends on CumulativeDataCount, the number of items already read in
                // earlier passes. The same DataLimits can therefore give different thinning for
                // each repository in a series.
                string sDecimation = GetDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref lWhereClauses, sDecimation);
                string sWhereClause = GetWhereClauseFromList(lWhereClauses);
                // Ordering uses the u. prefix, so sort columns resolve against USBLRangeObs and
                // not against the same-named columns in the joined tables.
                string sOrderBy = GetOrderBySQL(DataLimits, "u.");
                // Example result: "SET NOCOUNT ON SELECT TOP 1000 u.ObsUID, ... FROM USBLRangeObs
                // u JOIN USBLVectorObs v ... WHERE ... ORDER BY u....". The exact TOP, WHERE and
                // ORDER BY texts come from the helper methods above.
                sSQL = sSELECT + selectStr + fromStr + sWhereClause + sOrderBy;
            }
            catch (Exception eX)
            {
                // On failure the partly built text is discarded and the empty string is returned.
                // GenerateSQLStatement passes that empty string on to its caller.
                WindowsEvent.Log(eX);
            }
            return sSQL;
        }

        #endregion

        #region SQLite

        /// <summary>
        ///  Method the populate the provided <see cref="ApplicationDataTable">bucket</see> using the
        /// inherited <see cref="LoggableData.SQLiteCon"/> connection, passing the inherited 
        /// <see cref="LoggableData.SQLiteTrans"/> transaction and assuming all caller errors
        /// handled by the caller
        /// </summary>
        /// <param name="bucket"></param>
        /// <returns></returns>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // bRet becomes true only after every observation in the bucket has run through all its
            // insert commands. Any early exit through a catch leaves it false.
            bool bRet = false;

            try
            {
                // lWarnings collects a note from each ExtractDoubleNoNulls call that reports one.
                // It is handed, with the bucket, to CheckWhetherToRaiseCheckBoundsAlarm after all
                // rows are written.
                List<string> lWarnings = new List<string>();
                // nRows is the number of observations the bucket reports. It is compared at the
                // end with the count of USBLRangeObs rows actually inserted.
                int nRows = bucket.RowCount;
                int nRowCount = 0;

                // A fresh reset event, a handler on the connection's Commit event, the caller tag
                // and a cleared handled-flags value are all set before any insert. The inherited
                // Con_Commit handler can then tell which commit belongs to this insert.
                CommitCompletionEvent = new ManualResetEvent(false);
                SQLiteCon.Commit += new SQLiteCommitHandler(Con_Commit);
                m_sCommitCaller = "USBLRangeObsObs";
                m_nCommitHandled = 0x00;

                // Five commands share the one connection, one per table. They are nested so all
                // five are disposed together when the insert finishes or throws.
                using (SQLiteCommand command_usblrangeobs = new SQLiteCommand(SQLiteCon))
                {
                    using (SQLiteCommand command_rangeobs = new SQLiteCommand(SQLiteCon))
                    {
                        using (SQLiteCommand command_nodes = new SQLiteCommand(SQLiteCon))
                        {
                            using (SQLiteCommand command_usblvectorobs = new SQLiteCommand(SQLiteCon))
                            {
                                using (SQLiteCommand command_beaconvectorobs = new SQLiteCommand(SQLiteCon))
                                {
                                    // Each parameter is created once and its Value is reassigned
                                    // per observation. The same five commands are then executed
                                    // for every observation in the bucket without being rebuilt.
                                    SQLiteParameter userlrangeobsparam_obsuid = CreateSQLiteParamWithValues(command_usblrangeobs, "@ObsUID", DbType.Int64, false);
                                    SQLiteParameter userlrangeobsparam_sourceuid = CreateSQLiteParamWithValues(command_usblrangeobs, "@SourceUID", DbType.Int64, false);
                                    SQLiteParameter userlrangeobsparam_sourceuidtype = CreateSQLiteParamWithValues(command_usblrangeobs, "@SourceUIDType", DbType.Int64, false);
                                    SQLiteParameter userlrangeobsparam_parentuid = CreateSQLiteParamWithValues(command_usblrangeobs, "@ParentUID", DbType.Int64, false);
                                    SQLiteParameter userlrangeobsparam_parentuidtype = CreateSQLiteParamWithValues(command_usblrangeobs, "@ParentUIDType", DbType.Int64, false);
                                    SQLiteParameter userlrangeobsparam_associationuid = CreateSQLiteParamWithValues(command_usblrangeobs, "@AssocUID", DbType.Int64, false);
                                    // The TimeStamp and PtpTimeStampNanoSeconds parameters are
                                    // created and bound here. The values in the loop below are
                                    // written to the other parameters.
                                    SQLiteParameter userlrangeobsparam_timestamp = CreateSQLiteParamWithValues(command_usblrangeobs, "@TimeStamp", DbType.DateTime2, false);
                                    SQLiteParameter userlrangeobsparam_timestampnanoseconds = CreateSQLiteParamWithValues(command_usblrangeobs, "@TimeStampNanoSeconds", DbType.Int64, false);
                                    SQLiteParameter userlrangeobsparam_ptptimestampnanoseconds = CreateSQLiteParamWithValues(command_usblrangeobs, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                                    SQLiteParameter userlrangeobsparam_fixnumber = CreateSQLiteParamWithValues(command_usblrangeobs, "@FixNumber", DbType.UInt32, false);
                                    SQLiteParameter userlrangeobsparam_internalroll = CreateSQLiteParamWithValues(command_usblrangeobs, "@InternalRoll", DbType.Double, false);
                                    SQLiteParameter userlrangeobsparam_internalpitch = CreateSQLiteParamWithValues(command_usblrangeobs, "@InternalPitch", DbType.Double, false);
                                    SQLiteParameter userlrangeobsparam_eventid = CreateSQLiteParamWithValues(command_usblrangeobs, "@EventID", DbType.Int32, false);

                                    #region Command
                                    // The column list and the @-name list must stay in the same
                                    // order and the same count: 13 columns and 13 parameter names.
                                    // The parameters are looked up by name when the command runs.
                                    command_usblrangeobs.CommandText = "INSERT INTO USBLRangeObs (" +
                                                "ObsUID," +
                                                "SourceUID," +
                                                "SourceUIDType," +
                                                "ParentUID," +
                                                "ParentUIDType," +
                                                "AssocUID," +
                                                "TimeStamp," +
                                                "TimeStampNanoSeconds," +
                                                "PtpTimeStampNanoSeconds," +
                                                "FixNumber," +
                                                "InternalRoll," +
                                                "InternalPitch," +
                                                "EventID" +
                                                ") VALUES (" +
                                                "@ObsUID," +
                                                "@SourceUID," +
                                                "@SourceUIDType," +
                                                "@ParentUID," +
                                                "@ParentUIDType," +
                                                "@AssocUID," +
                                                "@TimeStamp," +
                                                "@TimeStampNanoSeconds," +
                                                "@PtpTimeStampNanoSeconds," +
                                                "@FixNumber," +
                                                "@InternalRoll," +
                                                "@InternalPitch," +
                                                "@EventID" +
                                                ");";

                                    // Binding the caller's transaction means every table write for
                                    // the bucket commits or rolls back together. The reader never
                                    // sees a USBLRangeObs row without its joined rows once
                                    // committed.
                                    command_usblrangeobs.Transaction = SQLiteTrans;
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_obsuid);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_sourceuid);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_sourceuidtype);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_parentuid);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_parentuidtype);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_associationuid);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_timestamp);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_timestampnanoseconds);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_ptptimestampnanoseconds);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_fixnumber);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_internalroll);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_internalpitch);
                                    command_usblrangeobs.Parameters.Add(userlrangeobsparam_eventid);
                                    #endregion

                                    #region Insert RangeObs

                                    // The RangeObs table repeats the identity, time and FixNumber
                                    // columns of USBLRangeObs, so it gets its own full set of
                                    // parameters.
                                    SQLiteParameter rangeobsparam_obsuid = CreateSQLiteParamWithValues(command_rangeobs, "@ObsUID", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_sourceuid = CreateSQLiteParamWithValues(command_rangeobs, "@SourceUID", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_sourceuidtype = CreateSQLiteParamWithValues(command_rangeobs, "@SourceUIDType", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_parentuid = CreateSQLiteParamWithValues(command_rangeobs, "@ParentUID", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_parentuidtype = CreateSQLiteParamWithValues(command_rangeobs, "@ParentUIDType", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_associationuid = CreateSQLiteParamWithValues(command_rangeobs, "@AssocUID", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_timestamp = CreateSQLiteParamWithValues(command_rangeobs, "@TimeStamp", DbType.DateTime2, false);
                                    SQLiteParameter rangeobsparam_timestampnanoseconds = CreateSQLiteParamWithValues(command_rangeobs, "@TimeStampNanoSeconds", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_ptptimestampnanoseconds = CreateSQLiteParamWithValues(command_rangeobs, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_fixnumber = CreateSQLiteParamWithValues(command_rangeobs, "@FixNumber", DbType.UInt32, false);
                                    SQLiteParameter rangeobsparam_traveltime = CreateSQLiteParamWithValues(command_rangeobs, "@TravelTime", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_traveltimevalid = CreateSQLiteParamWithValues(command_rangeobs, "@TravelTimeValid", DbType.Boolean, false);
                                    SQLiteParameter rangeobsparam_signallevel = CreateSQLiteParamWithValues(command_rangeobs, "@SignalLevel", DbType.Double, false);
                                    SQLiteParameter rangeobsparam_signalnoiseratio = CreateSQLiteParamWithValues(command_rangeobs, "@SignalNoiseRatio", DbType.Double, false);
                                    // The variable rangeobsparam_lowpassdebandratio carries the
                                    // @Doppler value. In the loop it is filled from
                                    // usblrangeobs.Doppler.
                                    SQLiteParameter rangeobsparam_lowpassdebandratio = CreateSQLiteParamWithValues(command_rangeobs, "@Doppler", DbType.Double, false);
                                    SQLiteParameter rangeobsparam_pulselength = CreateSQLiteParamWithValues(command_rangeobs, "@PulseLength", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_rangesd = CreateSQLiteParamWithValues(command_rangeobs, "@RangeSD", DbType.Int64, false);
                                    SQLiteParameter rangeobsparam_ccamp = CreateSQLiteParamWithValues(command_rangeobs, "@CrossCorrelation", DbType.Int32, false);
                                    SQLiteParameter rangeobsparam_dbamp = CreateSQLiteParamWithValues(command_rangeobs, "@DecibelVoltage", DbType.Int32, false);
                                    SQLiteParameter rangeobsparam_ilamp = CreateSQLiteParamWithValues(command_rangeobs, "@InterferenceLevel", DbType.Int32, false);
                                    // TimeOfTransmission is stored as ticks. The readers only
                                    // rebuild an InstrumentTime from it when the stored value is
                                    // not zero.
                                    SQLiteParameter rangeobsparam_tot = CreateSQLiteParamWithValues(command_rangeobs, "@TimeOfTransmission", DbType.Int64, false);
                                    #region RangeObs Command
                                    // This command has 21 columns, matching the 21 parameters
                                    // added below, with the three diagnostic columns and
                                    // TimeOfTransmission at the end.
                                    command_rangeobs.CommandText = "INSERT INTO RangeObs (" +
                                                                          "ObsUID," +
                                                                          "SourceUID," +
                                                                          "SourceUIDType," +
                                                                          "ParentUID," +
                                                                          "ParentUIDType," +
                                                                          "AssocUID," +
                                                                          "TimeStamp," +
                                                                          "TimeStampNanoSeconds," +
                                                                          "PtpTimeStampNanoSeconds," +
                                                                          "FixNumber," +
                                                                          "TravelTime," +
                                                                          "TravelTimeValid," +
                                                                          "SignalLevel," +
                                                                          "SignalNoiseRatio," +
                                                                          "Doppler," +
                                                                          "PulseLength," +
                                                                          "RangeSD," +
                                                                          "CrossCorrelation," +
                                                                          "DecibelVoltage," +
                                                                          "InterferenceLevel," +
                                                                          "TimeOfTransmission" +

                                                                         ") VALUES (" +
                                                                          "@ObsUID," +
                                                                          "@SourceUID," +
                                                                          "@SourceUIDType," +
                                                                          "@ParentUID," +
                                                                          "@ParentUIDType," +
                                                                          "@AssocUID," +
                                                                          "@TimeStamp," +
                                                                          "@TimeStampNanoSeconds," +
                                                                          "@PtpTimeStampNanoSeconds," +
                                                                          "@FixNumber," +
                                                                          "@TravelTime," +
                                                                          "@TravelTimeValid," +
                                                                          "@SignalLevel," +
                                                                          "@SignalNoiseRatio," +
                                                                          "@Doppler," +
                                                                          "@PulseLength," +
                                                                          "@RangeSD," +
                                                                          "@CrossCorrelation," +
                                                                          "@DecibelVoltage," +
                                                                          "@InterferenceLevel," +
                                                                          "@TimeOfTransmission" +
                                                                         ");";

                                    // The order in which parameters are added does not matter for
                                    // this command, because its SQL refers to them by name. The
                                    // Nodes command is the exception, since its loop indexes
                                    // parameters by position.
                                    command_rangeobs.Transaction = SQLiteTrans;
                                    command_rangeobs.Parameters.Add(rangeobsparam_obsuid);
                                    command_rangeobs.Parameters.Add(rangeobsparam_sourceuid);
                                    command_rangeobs.Parameters.Add(rangeobsparam_sourceuidtype);
                                    command_rangeobs.Parameters.Add(rangeobsparam_parentuid);
                                    command_rangeobs.Parameters.Add(rangeobsparam_parentuidtype);
                                    command_rangeobs.Parameters.Add(rangeobsparam_associationuid);
                                    command_rangeobs.Parameters.Add(rangeobsparam_timestamp);
                                    command_rangeobs.Parameters.Add(rangeobsparam_timestampnanoseconds);
                                    command_rangeobs.Parameters.Add(rangeobsparam_ptptimestampnanoseconds);
                                    command_rangeobs.Parameters.Add(rangeobsparam_fixnumber);
                                    command_rangeobs.Parameters.Add(rangeobsparam_traveltime);
                                    command_rangeobs.Parameters.Add(rangeobsparam_traveltimevalid);
                                    command_rangeobs.Parameters.Add(rangeobsparam_signallevel);
                                    command_rangeobs.Parameters.Add(rangeobsparam_signalnoiseratio);
                                    command_rangeobs.Parameters.Add(rangeobsparam_lowpassdebandratio);
                                    command_rangeobs.Parameters.Add(rangeobsparam_pulselength);
                                    command_rangeobs.Parameters.Add(rangeobsparam_rangesd);
                                    command_rangeobs.Parameters.Add(rangeobsparam_ccamp);
                                    command_rangeobs.Parameters.Add(rangeobsparam_dbamp);
                                    command_rangeobs.Parameters.Add(rangeobsparam_ilamp);
                                    command_rangeobs.Parameters.Add(rangeobsparam_tot);
                                    #endregion
                                    #endregion

                                    #region Insert Nodes

                                    // Parameter order here is fixed: @ObsUID at 0 and @TimeStamp
                                    // at 1, then five per node (ID, ID type, TAT, Tx, Rx). Node 1
                                    // occupies indices 2 to 6, node 2 indices 7 to 11, and so on
                                    // up to index 21.
                                    SQLiteParameter nodesparam_obsuid = CreateSQLiteParamWithValues(command_nodes, "@ObsUID", DbType.Int64, false);
                                    SQLiteParameter nodesparam_timestamp = CreateSQLiteParamWithValues(command_nodes, "@TimeStamp", DbType.DateTime2, false);
                                    SQLiteParameter nodesparam_nodeid1 = CreateSQLiteParamWithValues(command_nodes, "@NodeID1", DbType.Int64, false);
                                    SQLiteParameter nodesparam_nodeid1type = CreateSQLiteParamWithValues(command_nodes, "@NodeID1Type", DbType.Int64, false);
                                    SQLiteParameter nodesparam_nodetat1 = CreateSQLiteParamWithValues(command_nodes, "@TAT1", DbType.Int64, false);
                                    // The final argument of CreateSQLiteParamWithValues is true
                                    // from TxAssocUID1 onward but false for the node 1 ID, type
                                    // and TAT. The earlier parameters in the file all pass false.
                                    SQLiteParameter nodesparam_txassocuid1 = CreateSQLiteParamWithValues(command_nodes, "@TxAssocUID1", DbType.Int64, true);
                                    SQLiteParameter nodesparam_rxassocuid1 = CreateSQLiteParamWithValues(command_nodes, "@RxAssocUID1", DbType.Int64, true);
                                    SQLiteParameter nodesparam_nodeid2 = CreateSQLiteParamWithValues(command_nodes, "@NodeID2", DbType.Int64, true);
                                    SQLiteParameter nodesparam_nodeid2type = CreateSQLiteParamWithValues(command_nodes, "@NodeID2Type", DbType.Int64, true);
                                    SQLiteParameter nodesparam_nodetat2 = CreateSQLiteParamWithValues(command_nodes, "@TAT2", DbType.Int64, true);
                                    SQLiteParameter nodesparam_txassocuid2 = CreateSQLiteParamWithValues(command_nodes, "@TxAssocUID2", DbType.Int64, true);
                                    SQLiteParameter nodesparam_rxassocuid2 = CreateSQLiteParamWithValues(command_nodes, "@RxAssocUID2", DbType.Int64, true);
                                    SQLiteParameter nodesparam_nodeid3 = CreateSQLiteParamWithValues(command_nodes, "@NodeID3", DbType.Int64, true);
                                    SQLiteParameter nodesparam_nodeid3type = CreateSQLiteParamWithValues(command_nodes, "@NodeID3Type", DbType.Int64, true);
                                    SQLiteParameter nodesparam_nodetat3 = CreateSQLiteParamWithValues(command_nodes, "@TAT3", DbType.Int64, true);
                                    SQLiteParameter nodesparam_txassocuid3 = CreateSQLiteParamWithValues(command_nodes, "@TxAssocUID3", DbType.Int64, true);
                                    SQLiteParameter nodesparam_rxassocuid3 = CreateSQLiteParamWithValues(command_nodes, "@RxAssocUID3", DbType.Int64, true);
                                    SQLiteParameter nodesparam_nodeid4 = CreateSQLiteParamWithValues(command_nodes, "@NodeID4", DbType.Int64, true);
                                    SQLiteParameter nodesparam_nodeid4type = CreateSQLiteParamWithValues(command_nodes, "@NodeID4Type", DbType.Int64, true);
                                    SQLiteParameter nodesparam_nodetat4 = CreateSQLiteParamWithValues(command_nodes, "@TAT4", DbType.Int64, true);
                                    SQLiteParameter nodesparam_txassocuid4 = CreateSQLiteParamWithValues(command_nodes, "@TxAssocUID4", DbType.Int64, true);
                                    SQLiteParameter nodesparam_rxassocuid4 = CreateSQLiteParamWithValues(command_nodes, "@RxAssocUID4", DbType.Int64, true);
                                    #region Nodes Command
                                    // Four node slots, each with ID, type, TAT, Tx and Rx, give 20
                                    // columns plus ObsUID and TimeStamp: 22 in all.
                                    command_nodes.CommandText = "INSERT INTO Nodes (" +
                                                                         "ObsUID," +
                                                                         "TimeStamp," +
                                                                         "NodeID1," +
                                                                         "NodeID1Type," +
                                                                         "TAT1," +
                                                                         "TxAssocUID1," +
                                                                         "RxAssocUID1," +
                                                                         "NodeID2," +
                                                                         "NodeID2Type," +
                                                                         "TAT2," +
                                                                         "TxAssocUID2," +
                                                                         "RxAssocUID2," +
                                                                         "NodeID3," +
                                                                         "NodeID3Type," +
                                                                         "TAT3," +
                                                                         "TxAssocUID3," +
                                                                         "RxAssocUID3," +
                                                                         "NodeID4," +
                                                                         "NodeID4Type," +
                                                                         "TAT4," +
                                                                         "TxAssocUID4," +
                                                                         "RxAssocUID4" +
                                                                        ") VALUES (" +
                                                                         "@ObsUID," +
                                                                         "@TimeStamp," +
                                                                         "@NodeID1," +
                                                                         "@NodeID1Type," +
                                                                         "@TAT1," +
                                                                         "@TxAssocUID1," +
                                                                         "@RxAssocUID1," +
                                                                         "@NodeID2," +
                                                                         "@NodeID2Type," +
                                                                         "@TAT2," +
                                                                         "@TxAssocUID2," +
                                                                         "@RxAssocUID2," +
                                                                         "@NodeID3," +
                                                                         "@NodeID3Type," +
                                                                         "@TAT3," +
                                                                         "@TxAssocUID3," +
                                                                         "@RxAssocUID3," +
                                                                         "@NodeID4," +
                                                                         "@NodeID4Type," +
                                                                         "@TAT4," +
                                                                         "@TxAssocUID4," +
                                                                         "@RxAssocUID4" +
                                                                        ");";

                                    // The Add calls below must follow the layout the node loop
                                    // assumes, because it fetches parameters by index. Reordering
                                    // them would make the name checks in the loop fail and write
                                    // -1 instead of node IDs.
                                    command_nodes.Transaction = SQLiteTrans;
                                    command_nodes.Parameters.Add(nodesparam_obsuid);
                                    command_nodes.Parameters.Add(nodesparam_timestamp);
                                    command_nodes.Parameters.Add(nodesparam_nodeid1);
                                    command_nodes.Parameters.Add(nodesparam_nodeid1type);
                                    command_nodes.Parameters.Add(nodesparam_nodetat1);
                                    command_nodes.Parameters.Add(nodesparam_txassocuid1);
                                    command_nodes.Parameters.Add(nodesparam_rxassocuid1);
                                    command_nodes.Parameters.Add(nodesparam_nodeid2);
                                    command_nodes.Parameters.Add(nodesparam_nodeid2type);
                                    command_nodes.Parameters.Add(nodesparam_nodetat2);
                                    command_nodes.Parameters.Add(nodesparam_txassocuid2);
                                    command_nodes.Parameters.Add(nodesparam_rxassocuid2);
                                    command_nodes.Parameters.Add(nodesparam_nodeid3);
                                    command_nodes.Parameters.Add(nodesparam_nodeid3type);
                                    command_nodes.Parameters.Add(nodesparam_nodetat3);
                                    command_nodes.Parameters.Add(nodesparam_txassocuid3);
                                    command_nodes.Parameters.Add(nodesparam_rxassocuid3);
                                    command_nodes.Parameters.Add(nodesparam_nodeid4);
                                    command_nodes.Parameters.Add(nodesparam_nodeid4type);
                                    command_nodes.Parameters.Add(nodesparam_nodetat4);
                                    command_nodes.Parameters.Add(nodesparam_txassocuid4);
                                    command_nodes.Parameters.Add(nodesparam_rxassocuid4);
                                    #endregion
                                    #endregion

                                    #region Insert USBLVectorObs

                                    // The vector table repeats the identity and time columns
                                    // again, so its rows carry the same ObsUID, source, parent and
                                    // time as the other tables for one observation.
                                    SQLiteParameter usblvectorparam_obsuid = CreateSQLiteParamWithValues(command_usblvectorobs, "@ObsUID", DbType.Int64, false);
                                    SQLiteParameter usblvectorparam_sourceuid = CreateSQLiteParamWithValues(command_usblvectorobs, "@SourceUID", DbType.Int64, false);
                                    SQLiteParameter usblvectorparam_sourceuidtype = CreateSQLiteParamWithValues(command_usblvectorobs, "@SourceUIDType", DbType.Int64, false);
                                    SQLiteParameter usblvectorparam_parentuid = CreateSQLiteParamWithValues(command_usblvectorobs, "@ParentUID", DbType.Int64, false);
                                    SQLiteParameter usblvectorparam_parentuidtype = CreateSQLiteParamWithValues(command_usblvectorobs, "@ParentUIDType", DbType.Int64, false);
                                    SQLiteParameter usblvectorparam_associationuid = CreateSQLiteParamWithValues(command_usblvectorobs, "@AssocUID", DbType.Int64, false);
                                    SQLiteParameter usblvectorparam_timestamp = CreateSQLiteParamWithValues(command_usblvectorobs, "@TimeStamp", DbType.DateTime2, false);
                                    SQLiteParameter usblvectorparam_timestampnanoseconds = CreateSQLiteParamWithValues(command_usblvectorobs, "@TimeStampNanoSeconds", DbType.Int64, false);
                                    SQLiteParameter usblvectorparam_ptptimestampnanoseconds = CreateSQLiteParamWithValues(command_usblvectorobs, "@PtpTimeStampNanoSeconds", DbType.Int64, false);
                                    SQLiteParameter usblvectorparam_fixnumber = CreateSQLiteParamWithValues(command_usblvectorobs, "@FixNumber", DbType.UInt32, false);
                                    SQLiteParameter usblvectorparam_kx = CreateSQLiteParamWithValues(command_usblvectorobs, "@Kx", DbType.Double, false);
                                    SQLiteParameter usblvectorparam_ky = CreateSQLiteParamWithValues(command_usblvectorobs, "@Ky", DbType.Double, false);
                                    SQLiteParameter usblvectorparam_kz = CreateSQLiteParamWithValues(command_usblvectorobs, "@Kz", DbType.Double, false);
                                    SQLiteParameter usblvectorparam_kxvalid = CreateSQLiteParamWithValues(command_usblvectorobs, "@KxValid", DbType.Boolean, false);
                                    SQLiteParameter usblvectorparam_kyvalid = CreateSQLiteParamWithValues(command_usblvectorobs, "@KyValid", DbType.Boolean, false);
                                    SQLiteParameter usblvectorparam_kzvalid = CreateSQLiteParamWithValues(command_usblvectorobs, "@KzValid", DbType.Boolean, false);
                                    SQLiteParameter usblvectorparam_valid = CreateSQLiteParamWithValues(command_usblvectorobs, "@Valid", DbType.Boolean, false);
                                    SQLiteParameter usblvectorparam_frequencyhz = CreateSQLiteParamWithValues(command_usblvectorobs, "@FrequencyHz", DbType.Double, false);
                                    SQLiteParameter usblvectorparam_qbsum = CreateSQLiteParamWithValues(command_usblvectorobs, "@QBSum", DbType.Double, false);
                                    SQLiteParameter usblvectorparam_goodsamples = CreateSQLiteParamWithValues(command_usblvectorobs, "@GoodSamples", DbType.Int32, false);
                                    SQLiteParameter usblvectorparam_directionsd = CreateSQLiteParamWithValues(command_usblvectorobs, "@DirectionSD", DbType.Double, false);
                                    #region USBLVectorObs Command
                                    // The Kx, Ky and Kz columns here are filled in the loop from
                                    // the observation's Jx, Jy and Jz properties.
                                    command_usblvectorobs.CommandText = "INSERT INTO USBLVectorObs (" +
                                                                                "ObsUID," +
                                                                                "SourceUID," +
                                                                                "SourceUIDType," +
                                                                                "ParentUID," +
                                                                                "ParentUIDType," +
                                                                                "AssocUID," +
                                                                                "TimeStamp," +
                                                                                "TimeStampNanoSeconds," +
                                                                                "PtpTimeStampNanoSeconds," +
                                                                                "FixNumber," +
                                                                                "Kx," +
                                                                                "Ky," +
                                                                                "Kz," +
                                                                                "KxValid," +
                                                                                "KyValid," +
                                                                                "KzValid," +
                                                                                "Valid," +
                                                                                "FrequencyHz," +
                                                                                "QBSum," +
                                                                                "GoodSamples," +
                                                                                "DirectionSD " +
                                                                                ") VALUES (" +
                                                                                "@ObsUID," +
                                                                                "@SourceUID," +
                                                                                "@SourceUIDType," +
                                                                                "@ParentUID," +
                                                                                "@ParentUIDType," +
                                                                                "@AssocUID," +
                                                                                "@TimeStamp," +
                                                                                "@TimeStampNanoSeconds," +
                                                                                "@PtpTimeStampNanoSeconds," +
                                                                                "@FixNumber," +
                                                                                "@Kx," +
                                                                                "@Ky," +
                                                                                "@Kz," +
                                                                                "@KxValid," +
                                                                                "@KyValid," +
                                                                                "@KzValid," +
                                                                                "@Valid," +
                                                                                "@FrequencyHz," +
                                                                                "@QBSum," +
                                                                                "@GoodSamples," +
                                                                                "@DirectionSD" +
                                                                                ");";

                                    // This command joins the shared transaction, like the others.
                                    command_usblvectorobs.Transaction = SQLiteTrans;
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_obsuid);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_sourceuid);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_sourceuidtype);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_parentuid);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_parentuidtype);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_associationuid);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_timestamp);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_timestampnanoseconds);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_ptptimestampnanoseconds);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_fixnumber);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_kx);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_ky);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_kz);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_kxvalid);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_kyvalid);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_kzvalid);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_valid);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_frequencyhz);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_qbsum);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_goodsamples);
                                    command_usblvectorobs.Parameters.Add(usblvectorparam_directionsd);
                                    #endregion

                                    #endregion

                                    #region Insert Beacon Vector

                                    // The beacon table stores only ObsUID and the Bvo columns. Its
                                    // timestamp comes from the joined USBLRangeObs row when it is
                                    // read back.
                                    SQLiteParameter beaconparam_obsuid = CreateSQLiteParamWithValues(command_beaconvectorobs, "@ObsUID", DbType.Int64, false);
                                    SQLiteParameter beaconparam_crosscorrelation = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoCrossCorrelation", DbType.Int32, false);
                                    SQLiteParameter beaconparam_decibelvoltage = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoDecibelVoltage", DbType.Int32, false);
                                    SQLiteParameter beaconparam_signalnoiseratio = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoSignalNoiseRatio", DbType.Double, false);
                                    SQLiteParameter beaconparam_interferencelevel = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoInterferenceLevel", DbType.Int32, false);
                                    SQLiteParameter beaconparam_kx = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoKx", DbType.Double, false);
                                    SQLiteParameter beaconparam_ky = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoKy", DbType.Double, false);
                                    SQLiteParameter beaconparam_kz = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoKz", DbType.Double, false);
                                    SQLiteParameter beaconparam_kxvalid = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoKxValid", DbType.Boolean, false);
                                    SQLiteParameter beaconparam_kyvalid = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoKyValid", DbType.Boolean, false);
                                    SQLiteParameter beaconparam_kzvalid = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoKzValid", DbType.Boolean, false);
                                    SQLiteParameter beaconparam_valid = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoValid", DbType.Boolean, false);
                                    SQLiteParameter beaconparam_frequencyhz = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoFrequencyHz", DbType.Double, false);
                                    SQLiteParameter beaconparam_qbsum = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoQBSum", DbType.Double, false);
                                    // GoodSamples is bound as Int16 for the beacon table and as
                                    // Int32 for the vector table.
                                    SQLiteParameter beaconparam_goodsamples = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoGoodSamples", DbType.Int16, false);
                                    SQLiteParameter beaconparam_directionsd = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoDirectionSD", DbType.Double, false);
                                    SQLiteParameter beaconparam_soundvelocity = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoSoundVelocity", DbType.Double, false);
                                    SQLiteParameter beaconparam_calibrated = CreateSQLiteParamWithValues(command_beaconvectorobs, "@BvoCalibrated", DbType.Boolean, false);
                                    #region BeaconVectorObs Command
                                    // 18 columns and 18 parameter names. The read side selects the
                                    // same Bvo names under the alias b.
                                    command_beaconvectorobs.CommandText = "INSERT INTO BeaconVectorObs (" +
                                                                                "ObsUID," +
                                                                                "BvoCrossCorrelation," +
                                                                                "BvoDecibelVoltage," +
                                                                                "BvoSignalNoiseRatio," +
                                                                                "BvoInterferenceLevel," +
                                                                                "BvoKx," +
                                                                                "BvoKy," +
                                                                                "BvoKz," +
                                                                                "BvoKxValid," +
                                                                                "BvoKyValid," +
                                                                                "BvoKzValid," +
                                                                                "BvoValid," +
                                                                                "BvoFrequencyHz," +
                                                                                "BvoQBSum," +
                                                                                "BvoGoodSamples," +
                                                                                "BvoDirectionSD," +
                                                                                "BvoSoundVelocity," +
                                                                                "BvoCalibrated" +
                                                                                ") VALUES (" +
                                                                                "@ObsUID," +
                                                                                "@BvoCrossCorrelation," +
                                                                                "@BvoDecibelVoltage," +
                                                                                "@BvoSignalNoiseRatio," +
                                                                                "@BvoInterferenceLevel," +
                                                                                "@BvoKx," +
                                                                                "@BvoKy," +
                                                                                "@BvoKz," +
                                                                                "@BvoKxValid," +
                                                                                "@BvoKyValid," +
                                                                                "@BvoKzValid," +
                                                                                "@BvoValid," +
                                                                                "@BvoFrequencyHz," +
                                                                                "@BvoQBSum," +
                                                                                "@BvoGoodSamples," +
                                                                                "@BvoDirectionSD," +
                                                                                "@BvoSoundVelocity," +
                                                                                "@BvoCalibrated" +
                                                                                ");";

                                    // The beacon command is bound to the same transaction, but it
                                    // only runs for observations that have a beacon object.
                                    command_beaconvectorobs.Transaction = SQLiteTrans;
                                    command_beaconvectorobs.Parameters.Add(beaconparam_obsuid);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_crosscorrelation);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_decibelvoltage);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_signalnoiseratio);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_interferencelevel);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_kx);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_ky);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_kz);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_kxvalid);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_kyvalid);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_kzvalid);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_valid);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_frequencyhz);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_qbsum);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_goodsamples);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_directionsd);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_soundvelocity);
                                    command_beaconvectorobs.Parameters.Add(beaconparam_calibrated);
                                    #endregion

                                    #endregion

                                    // Each element of the bucket is handled as a USBLRangeObs. All
                                    // parameter values are refreshed and then up to five inserts
                                    // run before moving on to the next element.
                                    foreach (USBLRangeObs usblrangeobs in bucket.DataBuffer)
                                    {
                                        #region USBLRangeObs Values

                                        // Every table gets the same ObsUID value from
                                        // ExtractUIDValueNoNulls. The read query depends on this
                                        // shared key for its joins.
                                        userlrangeobsparam_obsuid.Value = ExtractUIDValueNoNulls(usblrangeobs.ObsUID);
                                        userlrangeobsparam_sourceuid.Value = ExtractUIDValueNoNulls(usblrangeobs.SourceUID);
                                        userlrangeobsparam_sourceuidtype.Value = ExtractUIDTypeNoNulls(usblrangeobs.SourceUID);
                                        // Source IDs use the NoNulls extractors, while parent and
                                        // association use the AllowingNulls forms. Only parent and
                                        // association may therefore be empty in the stored rows.
                                        userlrangeobsparam_parentuid.Value = ExtractUIDValueAllowingNulls(usblrangeobs.ParentUID);
                                        userlrangeobsparam_parentuidtype.Value = ExtractUIDTypeAllowingNulls(usblrangeobs.ParentUID);
                                        userlrangeobsparam_associationuid.Value = ExtractUIDValueAllowingNulls(usblrangeobs.AssocUID);
                                        // The observation's TimeStamp tick count goes into the
                                        // TimeStampNanoSeconds column. The same value is written
                                        // to all three tables that have the column.
                                        userlrangeobsparam_timestampnanoseconds.Value = usblrangeobs.TimeStamp.Ticks;
                                        userlrangeobsparam_fixnumber.Value = usblrangeobs.FixNumber;
                                        // ExtractDoubleNoNulls takes a field label and the shared
                                        // warnings list, so any value it reports is logged against
                                        // a readable name such as "InternalRoll".
                                        userlrangeobsparam_internalroll.Value = ExtractDoubleNoNulls(usblrangeobs.InternalRoll, "InternalRoll", lWarnings);
                                        userlrangeobsparam_internalpitch.Value = ExtractDoubleNoNulls(usblrangeobs.InternalPitch, "InternalPitch", lWarnings);
                                        userlrangeobsparam_eventid.Value = usblrangeobs.EventID;
                                        #endregion

                                        #region USBLRange Values
                                        rangeobsparam_obsuid.Value = ExtractUIDValueNoNulls(usblrangeobs.ObsUID);
                                        rangeobsparam_sourceuid.Value = ExtractUIDValueNoNulls(usblrangeobs.SourceUID);
                                        rangeobsparam_sourceuidtype.Value = ExtractUIDTypeNoNulls(usblrangeobs.SourceUID);
                                        rangeobsparam_parentuid.Value = ExtractUIDValueAllowingNulls(usblrangeobs.ParentUID);
                                        rangeobsparam_parentuidtype.Value = ExtractUIDTypeAllowingNulls(usblrangeobs.ParentUID);
                                        rangeobsparam_associationuid.Value = ExtractUIDValueAllowingNulls(usblrangeobs.AssocUID);
                                        rangeobsparam_timestampnanoseconds.Value = usblrangeobs.TimeStamp.Ticks;
                                        rangeobsparam_fixnumber.Value = usblrangeobs.FixNumber;
                                        // The range durations are written as raw ticks. Example: a
                                        // 1 ms travel time is stored as 10,000 and read back with
                                        // new TimeSpan(10000).
                                        rangeobsparam_traveltime.Value = usblrangeobs.TravelTime.Ticks;
                                        rangeobsparam_traveltimevalid.Value = usblrangeobs.TravelTimeValid;
                                        rangeobsparam_signallevel.Value = ExtractDoubleNoNulls(usblrangeobs.SignalLevel, "SignalLevel", lWarnings);
                                        rangeobsparam_signalnoiseratio.Value = ExtractDoubleNoNulls(usblrangeobs.SignalNoiseRatio, "SignalNoiseRatio", lWarnings);
                                        rangeobsparam_lowpassdebandratio.Value = ExtractDoubleNoNulls(usblrangeobs.Doppler, "Doppler", lWarnings);
                                        rangeobsparam_pulselength.Value = usblrangeobs.PulseLength.Ticks;
                                        rangeobsparam_rangesd.Value = usblrangeobs.RangeSD.Ticks;
                                        // The three diagnostic values come from
                                        // usblrangeobs.Diagnostics, while the reader sets them on
                                        // the RangeObs through CrossCorrelationValue,
                                        // AmplitudeValue and InterferenceLevelValue.
                                        rangeobsparam_ccamp.Value = usblrangeobs.Diagnostics.CrossCorrelationValue;
                                        rangeobsparam_dbamp.Value = usblrangeobs.Diagnostics.AmplitudeValue;
                                        rangeobsparam_ilamp.Value = usblrangeobs.Diagnostics.InterferenceLevelValue;
                                        // A TimeOfTransmission with 0 ticks is stored as 0. On
                                        // reading back, 0 is treated as "not set" and no
                                        // InstrumentTime is built.
                                        rangeobsparam_tot.Value = usblrangeobs.TimeOfTransmission.Ticks;
                                        #endregion

                                        #region Nodes Values

                                        // Only ObsUID is set before the node loop. The node
                                        // columns are filled per slot below.
                                        nodesparam_obsuid.Value = ExtractUIDValueNoNulls(usblrangeobs.ObsUID);

                                        ResetNodeParameters(command_nodes);

                                        // The index layout covers four nodes. With five or more,
                                        // the fifth would start at index 22, one past the last
                                        // parameter.
                                        for (int i = 0; i < usblrangeobs.Nodes.Count; i++)
                                        {
                                            string sValueSelector = "";
                                            // start is the index of this node's NodeID parameter.
                                            // Example: i = 0 gives 2 (@NodeID1) and i = 1 gives 7
                                            // (@NodeID2); start + 1 to start + 4 are then its
                                            // type, TAT, Tx and Rx.
                                            int start = (i * 5) + 2;
                                            INode node = usblrangeobs.Nodes[i];
                                            // A null entry in Nodes is skipped, so its slot keeps
                                            // the values already held by its parameters.
                                            if (node != null)
                                            {
                                                SQLiteParameter param_nodeID = command_nodes.Parameters[start];
                                                SQLiteParameter param_nodeIDType = command_nodes.Parameters[start + 1];
                                                SQLiteParameter param_nodeTAT = command_nodes.Parameters[start + 2];
                                                SQLiteParameter param_txAssocID = command_nodes.Parameters[start + 3];
                                                SQLiteParameter param_rxAssocID = command_nodes.Parameters[start + 4];

                                                // Node ID
                                                sValueSelector = string.Concat("@NodeID", (i + 1).ToString());
                                                // Before writing, each positional parameter's name
                                                // is checked against the expected name for this
                                                // slot. The ID is written only when the parameter
                                                // fetched by index really is @NodeIDn; otherwise -1
                                                // is stored.
                                                if (param_nodeID != null && string.Compare(sValueSelector, param_nodeID.ParameterName, StringComparison.Ordinal) == 0)
                                                {
                                                    param_nodeID.Value = node.NodeID.Value;
                                                }
                                                else
                                                {
                                                    param_nodeID.Value = -1;
                                                }

                                                // NodeID Type
                                                sValueSelector = string.Concat("@NodeID", (i + 1).ToString(), "Type");
                                                if (param_nodeIDType != null && string.Compare(sValueSelector, param_nodeIDType.ParameterName, StringComparison.Ordinal) == 0)
                                                {
                                                    // The type column holds GetStaticHashCode of the
                                                    // node UID. The reader's ExtractNullableDeviceUID
                                                    // receives the NodeID column name and rebuilds the
                                                    // UID from it.
                                                    param_nodeIDType.Value = node.NodeID.GetStaticHashCode();
                                                }
                                                else
                                                {
                                                    param_nodeIDType.Value = -1;
                                                }

                                                // Node TAT
                                                sValueSelector = string.Concat("@TAT", (i + 1).ToString());
                                                if (param_nodeTAT != null && string.Compare(sValueSelector, param_nodeTAT.ParameterName, StringComparison.Ordinal) == 0)
                                                {
                                                    // The TAT is written as ticks, matching
                                                    // ExtractNullableTimeSpan on the read side. Unlike
                                                    // the ID and type, a name mismatch leaves this
                                                    // parameter unchanged rather than setting -1.
                                                    param_nodeTAT.Value = node.TurnAroundTime.Ticks;
                                                }

                                                // TxAssoc ID
                                                sValueSelector = string.Concat("@TxAssocUID", (i + 1).ToString());
                                                // The association IDs are only written when the node
                                                // has one and the parameter name matches. These
                                                // parameters are among those created with true as
                                                // the final argument.
                                                if ((param_txAssocID != null) && (node.TxAssocID != null) && (string.Compare(sValueSelector, param_txAssocID.ParameterName, StringComparison.Ordinal) == 0))
                                                {
                                                    param_txAssocID.Value = node.TxAssocID.Value;
                                                }

                                                // RxAssocID
                                                sValueSelector = string.Concat("@RxAssocUID", (i + 1).ToString());
                                                if ((param_rxAssocID != null) && (node.RxAssocID != null) && (string.Compare(sValueSelector, param_rxAssocID.ParameterName, StringComparison.Ordinal) == 0))
                                                {
                                                    param_rxAssocID.Value = node.RxAssocID.Value;
                                                }
                                            }
                                        }

                                        #endregion

                                        #region USBLVectorObs Values

                                        // The vector row takes the same identity and time values
                                        // as the other two tables.
                                        usblvectorparam_obsuid.Value = ExtractUIDValueNoNulls(usblrangeobs.ObsUID);
                                        usblvectorparam_sourceuid.Value = ExtractUIDValueNoNulls(usblrangeobs.SourceUID);
                                        usblvectorparam_sourceuidtype.Value = ExtractUIDTypeNoNulls(usblrangeobs.SourceUID);
                                        usblvectorparam_parentuid.Value = ExtractUIDValueAllowingNulls(usblrangeobs.ParentUID);
                                        usblvectorparam_parentuidtype.Value = ExtractUIDTypeAllowingNulls(usblrangeobs.ParentUID);
                                        usblvectorparam_associationuid.Value = ExtractUIDValueAllowingNulls(usblrangeobs.AssocUID);
                                        usblvectorparam_timestampnanoseconds.Value = usblrangeobs.TimeStamp.Ticks;
                                        usblvectorparam_fixnumber.Value = usblrangeobs.FixNumber;
                                        // The observation's Jx, Jy and Jz values fill the Kx, Ky
                                        // and Kz columns. The warning labels use the J names.
                                        usblvectorparam_kx.Value = ExtractDoubleNoNulls(usblrangeobs.Jx, "Jx", lWarnings);
                                        usblvectorparam_ky.Value = ExtractDoubleNoNulls(usblrangeobs.Jy, "Jy", lWarnings);
                                        usblvectorparam_kz.Value = ExtractDoubleNoNulls(usblrangeobs.Jz, "Jz", lWarnings);
                                        usblvectorparam_kxvalid.Value = false;
                                        usblvectorparam_kyvalid.Value = false;
                                        usblvectorparam_kzvalid.Value = false;
                                        // Valid is taken from JxJyValid. The three per-axis flags
                                        // are written as the constant false on the lines above.
                                        usblvectorparam_valid.Value = usblrangeobs.JxJyValid;
                                        usblvectorparam_frequencyhz.Value = ExtractDoubleNoNulls(usblrangeobs.FrequencyHz, "FrequencyHz", lWarnings);
                                        usblvectorparam_qbsum.Value = ExtractDoubleNoNulls(usblrangeobs.QJSum, "QBSum", lWarnings);
                                        usblvectorparam_goodsamples.Value = usblrangeobs.GoodSamples;
                                        usblvectorparam_directionsd.Value = ExtractDoubleNoNulls(usblrangeobs.DirectionSD, "DirectionSD", lWarnings);
                                        #endregion

                                        #region Beacon Vector

                                        // Beacon parameters are only filled when a beacon exists,
                                        // and the beacon insert below is guarded by the same test.
                                        // No BeaconVectorObs row is written otherwise, and the
                                        // reader's LEFT OUTER JOIN returns NULL beacon columns.
                                        if (usblrangeobs.BeaconVectorObs != null)
                                        {
                                            beaconparam_obsuid.Value = ExtractUIDValueNoNulls(usblrangeobs.ObsUID);
                                            beaconparam_crosscorrelation.Value = usblrangeobs.BeaconVectorObs.Diagnostics.CrossCorrelationValue;
                                            beaconparam_decibelvoltage.Value = usblrangeobs.BeaconVectorObs.Diagnostics.AmplitudeValue;
                                            beaconparam_signalnoiseratio.Value = ExtractDoubleNoNulls(usblrangeobs.BeaconVectorObs.Diagnostics.SignalToNoiseValue, "BeaconVectorObs.SignalNoiseRatio", lWarnings);
                                            beaconparam_interferencelevel.Value = usblrangeobs.BeaconVectorObs.Diagnostics.InterferenceLevelValue;
                                            beaconparam_kx.Value = ExtractDoubleNoNulls(usblrangeobs.BeaconVectorObs.Vector.Jx, "BeaconVectorObs.Jx", lWarnings);
                                            beaconparam_ky.Value = ExtractDoubleNoNulls(usblrangeobs.BeaconVectorObs.Vector.Jy, "BeaconVectorObs.Jy", lWarnings);
                                            beaconparam_kz.Value = ExtractDoubleNoNulls(usblrangeobs.BeaconVectorObs.Vector.Jz, "BeaconVectorObs>Jz", lWarnings);
                                            // The length checks protect against a valid array
                                            // shorter than three. A short array leaves the
                                            // remaining flag parameters unchanged rather than
                                            // throwing IndexOutOfRange.
                                            if (usblrangeobs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 1)
                                            {
                                                beaconparam_kxvalid.Value = usblrangeobs.BeaconVectorObs.Vector.JxJyJz.ValidArray[0];
                                            }
                                            if (usblrangeobs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 2)
                                            {
                                                beaconparam_kyvalid.Value = usblrangeobs.BeaconVectorObs.Vector.JxJyJz.ValidArray[1];
                                            }
                                            if (usblrangeobs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 3)
                                            {
                                                beaconparam_kzvalid.Value = usblrangeobs.BeaconVectorObs.Vector.JxJyJz.ValidArray[2];
                                            }
                                            beaconparam_valid.Value = usblrangeobs.BeaconVectorObs.Vector.JxJyValid;
                                            beaconparam_frequencyhz.Value = ExtractDoubleNoNulls(usblrangeobs.BeaconVectorObs.Vector.FrequencyHz, "BeaconVectorObs.FrequencyHz", lWarnings);
                                            beaconparam_qbsum.Value = ExtractDoubleNoNulls(usblrangeobs.BeaconVectorObs.Vector.QJSum, "BeaconVectorObs.QBSum", lWarnings);
                                            // GoodSamples is written directly to the Int16
                                            // parameter, without going through
                                            // ExtractDoubleNoNulls.
                                            beaconparam_goodsamples.Value = usblrangeobs.BeaconVectorObs.Vector.GoodSamples;
                                            beaconparam_directionsd.Value = ExtractDoubleNoNulls(usblrangeobs.BeaconVectorObs.Vector.DirectionSD, "BeaconVectorObs", lWarnings);
                                            beaconparam_soundvelocity.Value = ExtractDoubleNoNulls(usblrangeobs.BeaconVectorObs.SoundVelocity, "BeacomVectorObs.SoundVelocity", lWarnings);
                                            beaconparam_calibrated.Value = usblrangeobs.BeaconVectorObs.Calibrated;
                                        }
                                        #endregion

                                        // Only the USBLRangeObs insert feeds nRowCount. A failed
                                        // or zero-row insert into the other tables does not show
                                        // up in the bucket-level mismatch check below.
                                        nRowCount += command_usblrangeobs.ExecuteNonQuery();
                                        command_rangeobs.ExecuteNonQuery();
                                        command_nodes.ExecuteNonQuery();
                                        command_usblvectorobs.ExecuteNonQuery();
                                        // The beacon table is written last, and only with a
                                        // beacon. The beacon parameters still hold their values
                                        // from the last observation that had one, so skipping this
                                        // execute matters.
                                        if (usblrangeobs.BeaconVectorObs != null)
                                        {
                                            command_beaconvectorobs.ExecuteNonQuery();
                                        }

                                    } // next array element in the bucket
                                    // This is set only after the loop has finished every element
                                    // without an exception.
                                    bRet = true;
                                } // using command_beaconvectorobs
                            } // using command_usblvectorobs
                        } // using command_nodes
                    } // using command_rangeobs
                } // using command_usblrangeobs 

                // The mismatch check compares inserted USBLRangeObs rows with the bucket size.
                // Example: a bucket of 50 with 49 inserts logs "Inserted 49 USBLRange
                // observations, when the bucket contained 50" as a Windows warning and a trace
                // line.
                if (nRows != nRowCount)
                {
                    string msg = string.Format("Inserted {0} USBLRange observations, when the bucket contained {1}", nRowCount, nRows);
                    System.Diagnostics.Trace.WriteLine(msg);
                    WindowsEvent.Log(msg, System.Diagnostics.EventLogEntryType.Warning);
                }

                // This runs after the commands are disposed, using the warnings gathered from
                // every observation. It runs even when the row counts matched.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, lWarnings);
            }
            catch (SQLiteException eX)
            {
                // SQLite errors are logged and swallowed, and the return value reports the
                // outcome. That value is false when the error came from an insert, because bRet is
                // only set after the loop.
                WindowsEvent.Log(eX, "[LOG]:[WD] SQLiteException ???", 51342);
            }
            catch (Exception eX)
            {
                // Other exceptions set the result to false, write a trace line, and are thrown on
                // to the caller, who owns the transaction and must decide whether to roll it back.
                bRet = false;
                System.Diagnostics.Trace.WriteLine(eX.ToString());
                throw eX;
            }

            return bRet;
        }

        /// <summary>
        /// Read <see cref="USBLRangeObs">USBLRangeObs</see> data from a SQLite repository
        /// </summary>
        /// <param name="sSQL"></param>
        /// <param name="RetMethod"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="bLastRepository"></param>
        /// <param name="bReducedSet"></param>
        /// <param name="RetrievedData"></param>
        /// <returns></returns>
        private int ReadSQLiteData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // This uses the same counting as the SQL Server reader: a baseline from the incoming
            // list, per-batch tallies and a final tally. The differences are in the connection,
            // the defaults and the timestamp handling.
            int nReadCount = 0;
            int nRetrievedDataCount = 0;
            if (RetrievedData != null)
            {
                nRetrievedDataCount = RetrievedData.Count;
            }
            try
            {
                // The read-only connection is assigned to the inherited SQLiteCon field, the same
                // field SQLiteBulkInsert writes through. The using block disposes it at the end,
                // so whatever SQLiteCon held before the call is replaced.
                using (SQLiteCon = GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // The command is created from the connection, so it is already bound to it. No
                    // timeout is set here, unlike the SQL Server reader.
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if (SQLiteCon != null && SQLiteCmd != null)
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        List<DataItemType> lIncludedObservations = new List<DataItemType>();
                        lIncludedObservations.Add(DataItemType.USBLRangeObs);

                        // There is no explicit Open here. The connection is taken as returned by
                        // GetConnection, and a failure to execute goes to the outer catch with a
                        // count of 0.
                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        if (SQLiteReader.HasRows)
                        {
                            if (RetrievedData == null)
                            {
                                RetrievedData = new List<ILoggerDataItem>();
                            }
                            // As in the SQL Server path, the column map is built once and shared
                            // by every extractor call in the loop.
                            Dictionary<string, string> dicDataReaderColumnNames = GetRetrievedSQLiteDataColumnInfo();

                            DataItem KxKyKzItem = new DataItem();
                            // ExtractSQLiteRecordsDataItem sets this to each row's record time,
                            // the logger time of its LoggerDataItem.
                            CommonTime timeStamp = CommonTime.MinValue;

                            #region while loop
                            while (SQLiteReader.Read())
                            {
                                // This fills the reused DataItem from the SQLite reader. Like its
                                // SQL Server counterpart, it sits outside the per-row try, so a
                                // failure here ends the loop.
                                ExtractSQLiteRecordsDataItem(KxKyKzItem, bReducedSet, dicDataReaderColumnNames, out timeStamp, DataItemType.UnknownDataItemType);

                                // Each row in the reader response contains blocks data from multiple sources
                                // ensure that any issues with one block of data doesn't impact other blocks of data

                                #region [00-24] Parse Range Observation

                                try
                                {
                                    // Roll and pitch default to 0.0 here, not NaN as in the SQL
                                    // Server reader. A missing value cannot be told apart from a
                                    // real zero.
                                    double dfInternalRoll = ExtractSQLiteRecordsDataValue("InternalRoll", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfInternalPitch = ExtractSQLiteRecordsDataValue("InternalPitch", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    int nUSBLRangeObsEventID = ExtractSQLiteRecordsDataValue("EventID", 0, bReducedSet, dicDataReaderColumnNames);
                                    double dfKx = ExtractSQLiteRecordsDataValue("Kx", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfKy = ExtractSQLiteRecordsDataValue("Ky", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfKz = ExtractSQLiteRecordsDataValue("Kz", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    bool boKxValid = ExtractSQLiteRecordsDataValue("KxValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boKyValid = ExtractSQLiteRecordsDataValue("KyValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boKzValid = ExtractSQLiteRecordsDataValue("KzValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boValid = ExtractSQLiteRecordsDataValue("Valid", false, bReducedSet, dicDataReaderColumnNames);
                                    double dfFrequencyHz = ExtractSQLiteRecordsDataValue("FrequencyHz", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfQBSum = ExtractSQLiteRecordsDataValue("QBSum", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    int nGoodSamples = ExtractSQLiteRecordsDataValue("GoodSamples", (byte)0, bReducedSet, dicDataReaderColumnNames);
                                    double dfDirectionSD = ExtractSQLiteRecordsDataValue("DirectionSD", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    long lTravelTimeTicks = ExtractSQLiteRecordsDataValue("TravelTime", (long)0, bReducedSet, dicDataReaderColumnNames);
                                    bool boTravelTimeValid = ExtractSQLiteRecordsDataValue("TravelTimeValid", false, bReducedSet, dicDataReaderColumnNames);
                                    double dfSignalLevel = ExtractSQLiteRecordsDataValue("SignalLevel", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfSignalNoiseRatio = ExtractSQLiteRecordsDataValue("SignalNoiseRatio", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    double dfDoppler = ExtractSQLiteRecordsDataValue("Doppler", 0.0, bReducedSet, dicDataReaderColumnNames);
                                    long lPulseLengthTicks = ExtractSQLiteRecordsDataValue("PulseLength", (long)0, bReducedSet, dicDataReaderColumnNames);
                                    long lRangeSDTicks = ExtractSQLiteRecordsDataValue("RangeSD", (long)0, bReducedSet, dicDataReaderColumnNames);
                                    int nCCAmp = ExtractSQLiteRecordsDataValue("CrossCorrelation", 0, bReducedSet, dicDataReaderColumnNames);
                                    int nDBAmp = ExtractSQLiteRecordsDataValue("DecibelVoltage", 0, bReducedSet, dicDataReaderColumnNames);
                                    int nILAmp = ExtractSQLiteRecordsDataValue("InterferenceLevel", 0, bReducedSet, dicDataReaderColumnNames);
                                    // The SQLite path reads no SurfaceSV or ColumnSV. Those
                                    // columns are also absent from GenerateSQLiteStatement's field
                                    // list.
                                    long lTOT = ExtractSQLiteRecordsDataValue("TimeOfTransmission", (long)0, bReducedSet, dicDataReaderColumnNames);

                                    // Tick values are turned back into TimeSpans the same way as
                                    // in the SQL Server reader, matching what SQLiteBulkInsert
                                    // stored.
                                    TimeSpan rangeObsTT = new TimeSpan(lTravelTimeTicks);
                                    TimeSpan rangeObsPulseLength = new TimeSpan(lPulseLengthTicks);
                                    TimeSpan rangeObsRangeSD = new TimeSpan(lRangeSDTicks);

                                    List<DeviceUID> rangeObsNodeIDs = new List<DeviceUID>();
                                    rangeObsNodeIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID1", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID2", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID3", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeIDs.Add(ExtractSQLiteNullableDeviceUID("NodeID4", bReducedSet, dicDataReaderColumnNames));

                                    List<TimeSpan> rangeObsNodeTAT = new List<TimeSpan>();
                                    rangeObsNodeTAT.Add(ExtractSQLiteNullableTimeSpan("TAT1", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeTAT.Add(ExtractSQLiteNullableTimeSpan("TAT2", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeTAT.Add(ExtractSQLiteNullableTimeSpan("TAT3", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsNodeTAT.Add(ExtractSQLiteNullableTimeSpan("TAT4", bReducedSet, dicDataReaderColumnNames));

                                    List<AssociationUID> rangeObsTxAssocIDs = new List<AssociationUID>();
                                    rangeObsTxAssocIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID1", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsTxAssocIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID2", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsTxAssocIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID3", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsTxAssocIDs.Add(ExtractSQLiteNullableAssociationUID("TxAssocUID4", bReducedSet, dicDataReaderColumnNames));

                                    List<AssociationUID> rangeObsRxAssocIDs = new List<AssociationUID>();
                                    rangeObsRxAssocIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID1", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsRxAssocIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID2", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsRxAssocIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID3", bReducedSet, dicDataReaderColumnNames));
                                    rangeObsRxAssocIDs.Add(ExtractSQLiteNullableAssociationUID("RxAssocUID4", bReducedSet, dicDataReaderColumnNames));

                                    // The three UIDs share one ObsUID value, as SQLiteBulkInsert
                                    // wrote the same ObsUID into every table.
                                    RangeObsUID rangeUIDObj = new RangeObsUID(KxKyKzItem.ObsUID.Value);
                                    USBLVectorObsUID vectorUIDObj = new USBLVectorObsUID(KxKyKzItem.ObsUID.Value);
                                    USBLRangeObsUID combinedUIDObj = new USBLRangeObsUID(KxKyKzItem.ObsUID.Value);

                                    // Beacon Vector

                                    int nBvoCCAmp = ExtractSQLiteRecordsDataValue("BvoCrossCorrelation", 0, bReducedSet, dicDataReaderColumnNames);
                                    int nBvoDBAmp = ExtractSQLiteRecordsDataValue("BvoDecibelVoltage", 0, bReducedSet, dicDataReaderColumnNames);
                                    // NaN is the absence marker for the beacon here as well. The
                                    // LEFT OUTER JOIN in GenerateSQLiteStatement returns no beacon
                                    // values for observations that SQLiteBulkInsert wrote without
                                    // a beacon row.
                                    double dfBvoSignalNoiseRatio = ExtractSQLiteRecordsDataValue("BvoSignalNoiseRatio", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    int nBvoInterferenceLevel = ExtractSQLiteRecordsDataValue("BvoInterferenceLevel", 0, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoKx = ExtractSQLiteRecordsDataValue("BvoKx", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoKy = ExtractSQLiteRecordsDataValue("BvoKy", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoKz = ExtractSQLiteRecordsDataValue("BvoKz", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    bool boBvoKxValid = ExtractSQLiteRecordsDataValue("BvoKxValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boBvoKyValid = ExtractSQLiteRecordsDataValue("BvoKyValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boBvoKzValid = ExtractSQLiteRecordsDataValue("BvoKzValid", false, bReducedSet, dicDataReaderColumnNames);
                                    bool boBvoValid = ExtractSQLiteRecordsDataValue("BvoValid", false, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoFrequencyHz = ExtractSQLiteRecordsDataValue("BvoFrequencyHz", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoQBSum = ExtractSQLiteRecordsDataValue("BvoQBSum", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    int nBvoGoodSamples = ExtractSQLiteRecordsDataValue("BvoGoodSamples", (byte)0, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoDirectionSD = ExtractSQLiteRecordsDataValue("BvoDirectionSD", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    double dBvoSoundVelocity = ExtractSQLiteRecordsDataValue("BvoSoundVelocity", double.NaN, bReducedSet, dicDataReaderColumnNames);
                                    bool boBvoCalibrated = ExtractSQLiteRecordsDataValue("BvoCalibrated", false, bReducedSet, dicDataReaderColumnNames);

                                    BeaconVectorObs beaconObj = null;
                                    // The beacon is built only when the signal-to-noise ratio is
                                    // not NaN, the same rule as in the SQL Server path.
                                    if (double.IsNaN(dfBvoSignalNoiseRatio) == false)
                                    {
                                        beaconObj = new BeaconVectorObs();
                                        beaconObj.Diagnostics.CrossCorrelationValue = nBvoCCAmp;
                                        beaconObj.Diagnostics.SignalToNoiseValue = dfBvoSignalNoiseRatio;
                                        beaconObj.Diagnostics.AmplitudeValue = nBvoDBAmp;
                                        beaconObj.Diagnostics.InterferenceLevelValue = nBvoInterferenceLevel;
                                        beaconObj.Vector.TimeStamp = KxKyKzItem.TimeStamp;
                                        beaconObj.Vector.Jx = dBvoKx;
                                        beaconObj.Vector.Jy = dBvoKy;
                                        beaconObj.Vector.Jz = dBvoKz;
                                        beaconObj.Vector.JxJyJz.ValidArray[0] = boBvoKxValid;
                                        beaconObj.Vector.JxJyJz.ValidArray[1] = boBvoKyValid;
                                        beaconObj.Vector.JxJyJz.ValidArray[2] = boBvoKzValid;
                                        beaconObj.Vector.JxJyValid = boBvoValid;
                                        beaconObj.Vector.FrequencyHz = dBvoFrequencyHz;
                                        beaconObj.Vector.QJSum = dBvoQBSum;
                                        beaconObj.Vector.GoodSamples = nBvoGoodSamples;
                                        beaconObj.Vector.DirectionSD = dBvoDirectionSD;
                                        beaconObj.SoundVelocity = dBvoSoundVelocity;
                                        beaconObj.Calibrated = boBvoCalibrated;
                                    }


                                    // Add the Range Observation            
                                    RangeObs rangeObj = new RangeObs(rangeUIDObj,
                                        KxKyKzItem.SourceUID,
                                        KxKyKzItem.ParentUID,
                                        KxKyKzItem.AssocUID,
                                        KxKyKzItem.TimeStamp,
                                        rangeObsTT,
                                        boTravelTimeValid,
                                        dfSignalLevel,
                                        dfSignalNoiseRatio,
                                        dfDoppler,
                                        rangeObsPulseLength,
                                        rangeObsRangeSD,
                                        rangeObsNodeIDs[0], rangeObsNodeTAT[0], rangeObsTxAssocIDs[0], rangeObsRxAssocIDs[0],
                                        rangeObsNodeIDs[1], rangeObsNodeTAT[1], rangeObsTxAssocIDs[1], rangeObsRxAssocIDs[1],
                                        rangeObsNodeIDs[2], rangeObsNodeTAT[2], rangeObsTxAssocIDs[2], rangeObsRxAssocIDs[2],
                                        rangeObsNodeIDs[3], rangeObsNodeTAT[3], rangeObsTxAssocIDs[3], rangeObsRxAssocIDs[3], nUSBLRangeObsEventID);
                                    // Unlike the SQL Server reader, this does not set SurfaceSV or
                                    // ColumnSV. The RangeObs keeps its own defaults for those
                                    // values.
                                    if (rangeObj != null)
                                    {
                                        rangeObj.FixNumber = KxKyKzItem.FixNumber;
                                        rangeObj.CrossCorrelationValue = nCCAmp;
                                        rangeObj.AmplitudeValue = nDBAmp;
                                        rangeObj.InterferenceLevelValue = nILAmp;
                                        rangeObj.BeaconVectorObs = beaconObj;
                                        // The same zero-means-absent rule for TimeOfTransmission
                                        // applies as in the SQL Server reader.
                                        if (lTOT != 0)
                                        {
                                            rangeObj.TimeOfTransmission = new InstrumentTime(lTOT, rangeObj.TimeStamp.Originator);
                                        }
                                    }

                                    USBLVectorObs vectorObj = new USBLVectorObs(vectorUIDObj,
                                        KxKyKzItem.SourceUID,
                                        KxKyKzItem.ParentUID,
                                        KxKyKzItem.AssocUID,
                                        KxKyKzItem.TimeStamp,
                                        dfKx,
                                        dfKy,
                                        dfKz,
                                        boKxValid,
                                        boKyValid,
                                        boKzValid,
                                        dfFrequencyHz,
                                        dfQBSum,
                                        nGoodSamples,
                                        dfDirectionSD);
                                    if (vectorObj != null)
                                    {
                                        vectorObj.FixNumber = KxKyKzItem.FixNumber;
                                    }

                                    // As in the SQL Server reader, pitch is passed before roll, so
                                    // changing this argument order would swap the two attitude
                                    // values.
                                    USBLRangeObs usblRangeObj = new USBLRangeObs(combinedUIDObj,
                                        KxKyKzItem.SourceUID,
                                        KxKyKzItem.ParentUID,
                                        KxKyKzItem.AssocUID,
                                        KxKyKzItem.TimeStamp,
                                        rangeObj,
                                        vectorObj,
                                        dfInternalPitch,
                                        dfInternalRoll,
                                        nUSBLRangeObsEventID);
                                    if (usblRangeObj != null)
                                    {
                                        usblRangeObj.FixNumber = KxKyKzItem.FixNumber;
                                        // Each item gets the unchanging MinValue logger timestamp
                                        // described above, alongside the observation's own time.
                                        RetrievedData.Add(new LoggerDataItem(usblRangeObj, timeStamp));
                                    }
                                }
                                catch (Exception eX)
                                {
                                    // A failed row is logged and dropped, and the loop continues
                                    // with the next row.
                                    WindowsEvent.Log(eX, "[LOG]:[UROL] Unexpected exception thrown when extracting obs data.", 51618);
                                }
                                #endregion

                                // Batching works exactly as in the SQL Server reader: a fire when
                                // the list size equals nBufferSize, then a count of the newly
                                // added items and a reset of the list and baseline.
                                if ((RxDataHandler != null) && (RetMethod == eDataRetrievalMethod.Buffered) && (RetrievedData.Count == nBufferSize))
                                {
                                    RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, lIncludedObservations, false));
                                    nReadCount += RetrievedData.Count - nRetrievedDataCount;
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nRetrievedDataCount = 0;
                                }
                            } // Next row in reader response
                            #endregion
                        }

                        // The reader is closed before the final fire. The read-only connection is
                        // then disposed when the using block ends.
                        SQLiteReader.Close();

                        if (RxDataHandler != null)
                        {
                            // On a repository that is not the last, the partial batch goes back to
                            // the caller by ref and is not fired, so the next repository can keep
                            // adding to it.
                            if (bLastRepository)
                            {
                                RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, lIncludedObservations, true));
                            }

                            if (RetrievedData != null)
                            {
                                // As in the SQL Server path, this tail count is only added when
                                // RxDataHandler is not null.
                                nReadCount += RetrievedData.Count - nRetrievedDataCount;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors here return the count from batches already fired. Rows added since the
                // last fire remain in RetrievedData.
                WindowsEvent.Log(e, "[LOG]:[UROL] Unexpected exception thrown when reading data.", 51619);
            }
            return nReadCount;
        }

        /// <summary>
        /// Generate a SQLite Statement for reading <see cref="USBLRangeObs">USBLRangeObs</see> data 
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <param name="CumulativeDataCount"></param>
        /// <returns></returns>
        private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // The result is SELECT, fields, FROM with joins, WHERE, ORDER BY and then LIMIT. There
            // is no SET NOCOUNT prefix, because that is SQL Server syntax.
            string sSQL = "";
            try
            {
                List<string> lWhereClauses = new List<string>();
                // GetLIMIT gives the SQLite row cap. It must be appended after ORDER BY, unlike
                // TOP in the T-SQL generator.
                string sLimit = GetLIMIT(DataLimits); // If user has <see cref="ReadDataLimits">ReadDataLimits</see> applied use them
                string sFields = "";
                if (DataLimits.Fields == null)
                {
                    string sFixNumberFld = "";
                    string sBeaconVectorFields = "";
                    string sDiagnosticsFields = "";
                    string sJxJyValidFields = "";
                    string sTimeOfTransmFld = "";

                    // The version checks here mirror the T-SQL generator and are all tested
                    // against DataLimits.SchemaVersion.
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        sFixNumberFld = " u.[FixNumber],";
                    }
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        sBeaconVectorFields = ", b.BvoCrossCorrelation, b.BvoDecibelVoltage, b.BvoSignalNoiseRatio, b.BvoInterferenceLevel, b.BvoKx, b.BvoKy, b.BvoKz, b.BvoKxValid, b.BvoKyValid, b.BvoKzValid, b.BvoValid, ";
                        sBeaconVectorFields += "b.BvoFrequencyHz, b.BvoQBSum, b.BvoGoodSamples, b.BvoDirectionSD, b.BvoSoundVelocity, b.BvoCalibrated ";
                        sDiagnosticsFields = " r.CrossCorrelation, r.DecibelVoltage, r.InterferenceLevel,";
                        sJxJyValidFields = " v.KxValid, v.KyValid, v.KzValid,";
                    }
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.20", DataLimits.SchemaVersion) >= 0)
                    {
                        sTimeOfTransmFld = " r.TimeOfTransmission, ";
                    }

                    // The time columns are always the nanosecond pair. No repository-version
                    // branch selects the ticks-and-originator columns here, matching the columns
                    // SQLiteBulkInsert writes.
                    sFields = " u.ObsUID, u.SourceUID, u.SourceUIDType, u.ParentUID, u.ParentUIDType, u.AssocUID, u.[TimeStamp],";
                    sFields += " u.[TimeStampNanoSeconds], u.[PtpTimeStampNanoSeconds]," + sFixNumberFld + " u.InternalRoll, u.InternalPitch, u.EventID, v.Kx, v.Ky, v.Kz,";
                    // The comma layout matches the T-SQL list: each optional fragment ends with a
                    // comma and the fixed text resumes with a leading space.
                    sFields += sJxJyValidFields + sTimeOfTransmFld + " v.Valid, v.FrequencyHz, v.QBSum, v.GoodSamples, v.DirectionSD, r.TravelTime, r.TravelTimeValid, r.SignalLevel, r.SignalNoiseRatio, r.Doppler, r.PulseLength, r.RangeSD,";
                    sFields += sDiagnosticsFields + " n.NodeID1, n.TAT1, n.TxAssocUID1, n.RxAssocUID1, n.NodeID2, n.TAT2, n.TxAssocUID2, n.RxAssocUID2, n.NodeID3, n.TAT3, n.TxAssocUID3, n.RxAssocUID3, n.NodeID4, n.TAT4, n.TxAssocUID4, n.RxAssocUID4 " + sBeaconVectorFields;
                }
                else
                {
                    sFields = GetSelectedColumnsSQL(DataLimits);
                }
                string sBeaconVectorTables = "";
                // The beacon join uses the same version check as the beacon columns, so b.* is
                // never selected without the joined table.
                if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                {
                    sBeaconVectorTables = "LEFT OUTER JOIN BeaconVectorObs b ON u.ObsUID = b.ObsUID ";
                }
                string selectStr = "SELECT " + sFields;
                // The join structure matches the SQL Server query: inner joins for vector, range
                // and nodes, and a LEFT OUTER join for the optional beacon row.
                string fromStr = "FROM USBLRangeObs u JOIN USBLVectorObs v ON u.ObsUID = v.ObsUID JOIN RangeObs r ON u.ObsUID = r.ObsUID JOIN Nodes n ON u.ObsUID = n.ObsUID " + sBeaconVectorTables;

                // The SQLite date clause helper takes only the alias, with no third flag as in the
                // T-SQL version.
                string sDate = GenerateSQLiteWhereDateClause(DataLimits, "u");
                AddWhereClauseToList(ref lWhereClauses, sDate);

                string sSources = GetSelectedSources(Sources, "");
                AddWhereClauseToList(ref lWhereClauses, sSources);
                string sParents = GetSelectedParents(Parents);
                AddWhereClauseToList(ref lWhereClauses, sParents);
                string sAssociations = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref lWhereClauses, sAssociations);
                string sDecimation = GetDecimation(DataLimits, CumulativeDataCount);
                AddWhereClauseToList(ref lWhereClauses, sDecimation);
                string sWhereClause = GetWhereClauseFromList(lWhereClauses);
                string sOrderBy = GetOrderBySQL(DataLimits, "u.");
                // Example result: "SELECT u.ObsUID, ... FROM USBLRangeObs u JOIN ... WHERE ...
                // ORDER BY u.... LIMIT 1000". The LIMIT text comes from GetLIMIT and may be empty.
                sSQL = selectStr + fromStr + sWhereClause + sOrderBy + " " + sLimit;
            }
            catch (Exception eX)
            {
                // On failure the empty string is returned, which GenerateSQLStatement passes on
                // unchanged.
                WindowsEvent.Log(eX);
            }
            return sSQL;
        }

        #endregion
    }
}
