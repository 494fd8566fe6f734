/*
 * Reads and writes USBL range observations with external attitude, whose fields are spread over
 * several tables that share one ObsUID key. On the read side, GenerateSQLStatement builds a SELECT
 * for the repository's SQL dialect that joins USBLRangeObsExternalAttitude (alias a) to
 * USBLRangeObs, USBLVectorObs, RangeObs, Nodes and PitchRollHeadingObs, plus BeaconVectorObs on
 * newer schemas. ReadData then runs that text and turns each row into a RangeObs, a USBLVectorObs
 * and an optional BeaconVectorObs, all wrapped in one USBLRangeObsExternalAttitude. Records go
 * into a caller-owned list, which is fired to RxDataHandler subscribers in batches in interim mode
 * and once more with a completed flag for the last repository. SQLiteBulkInsert goes the other
 * way: it writes each buffered observation as one row per table inside the shared SQLite
 * transaction.
 */
using System;
using System.Data;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SQLite;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Serializable log for one observation kind, built on DataItemLog, which supplies the
    /// Connection, Command, Reader, SQLite connection, transaction and reader fields,
    /// RxDataHandler, and the Extract helpers used throughout. An instance made with the first
    /// constructor reads from a repository. An instance made with the second constructor writes
    /// into an SQLite snapshot through an already open connection and transaction.
    /// </summary>
    [Serializable()]
    internal class USBLRangeObsExternalAttitudeLog : DataItemLog
    {
        /// <summary>
        /// The repository details go to the base constructor, which takes the repository type,
        /// connection string and schema information from them for the read and statement builders
        /// below. A non-null handler is subscribed to RxDataHandler, so the interim and completion
        /// Fire calls in the readers reach it. With a null handler no subscription is made here.
        /// </summary>
        public USBLRangeObsExternalAttitudeLog(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // Add subscriber if specified.

            if (receivedDataHandler != null)
                this.RxDataHandler.SubscribeTo(receivedDataHandler);
        }

        // Use this version only when writing to an SQLite snapshot, e.g. WriteSQLiteSnapshot().

        public USBLRangeObsExternalAttitudeLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
        }

        //*****************
        // Public Interface

        public override int ReadData(
            string sSQL,
            eDataRetrievalMethod RetMethod,
            int nBufferSize,
            bool bLastRepository,
            bool bReducedSet,
            ref List<ILoggerDataItem> RetrievedData)
        {
            // Holds the number of records the chosen reader reports. It stays 0 when
            // RepositoryType is neither SQLServer nor SQLite, because neither branch runs and the
            // list is left as the caller passed it.
            int iRetrievedDataCount = 0;

            // The readers catch and log their own failures, so this outer handler only sees
            // exceptions raised while dispatching. Either way ReadData returns a count and does
            // not throw.
            try
            {
                if (this.RepositoryType == eRepositoryType.SQLServer)
                {
                    iRetrievedDataCount = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (this.RepositoryType == eRepositoryType.SQLite)
                {
                    iRetrievedDataCount = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
            }
            catch (Exception ex)
            {
                // Uses the same message and event number as the readers' own outer handlers, so a
                // failure here looks the same in the event log as a failure inside a reader.
                WindowsEvent.Log(
                    ex,
                    "[LOG]:[UROL] Unexpected exception thrown when reading data.",
                    51619);
            }

            // This is the number of records added across every flushed batch plus the final tail.
            // It is not RetrievedData.Count, because in interim mode the list is replaced after
            // each flush and the caller ends up holding only the last partial batch.
            return iRetrievedDataCount;
        }

        /// <summary>
        /// Picks the T-SQL or SQLite builder by RepositoryType. Both builders select the same
        /// joined columns for the same filters. They differ in a few places: T-SQL limits rows with
        /// a TOP fragment right after SELECT and starts with SET NOCOUNT ON, while SQLite appends
        /// LIMIT at the end. The T-SQL timestamp columns also depend on the repository's schema
        /// version. CumulativeDataCount is passed through to both builders, but neither builder
        /// reads it.
        /// </summary>
        public override string GenerateSQLStatement(
            List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits,
            int CumulativeDataCount)
        {
            // Returned as an empty string when the repository type matches neither branch or the
            // builder throws. The builders also return an empty string when they fail internally,
            // so callers should treat an empty statement as no query.
            string strReadSQL = "";

            try
            {
                if (RepositoryType == eRepositoryType.SQLServer)
                {
                    strReadSQL = GenerateTSQLStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }
                else if (RepositoryType == eRepositoryType.SQLite)
                {
                    strReadSQL = GenerateSQLiteStatement(Sources, Parents, Associations, DataLimits, CumulativeDataCount);
                }

            }
            catch (System.Exception ex)
            {
                // Only the exception is logged here, with no message or event number, which is
                // unlike the reader handlers.
                WindowsEvent.Log(ex);
            }

            return strReadSQL;
        }

        /// <summary>
        /// Passes the root table name, which is the table aliased a in the read statements, to the
        /// inherited overload together with the same source, parent, association and limit filters.
        /// </summary>
        public override string GenerateCountSQLStatement(
            List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits)
        {
            return GenerateCountSQLStatement(
                 "USBLRangeObsExternalAttitude",
                Sources,
                Parents,
                Associations,
                DataLimits);
        }

        /// <summary>
        /// Opens a new SqlConnection for this call, runs sSQL, and rebuilds each row into a
        /// LoggerDataItem added to RetrievedData. The connection, command and reader are stored in
        /// inherited fields, so they are shared instance state; two reads on the same instance at
        /// once would overwrite each other's fields. The returned count covers only records added
        /// by this call, never items the caller's list already held.
        /// </summary>
        private int ReadSQLServerData(
             string sSQL,
             eDataRetrievalMethod RetMethod,
             int nBufferSize,
             bool bLastRepository,
             bool bReducedSet,
             ref List<ILoggerDataItem> RetrievedData)
        {
            // Running total of records this call has added. It grows at each interim flush and
            // once more for the final tail.
            int iRetrievedDataCount = 0;
            // Baseline for counting. When the caller passes a list that already holds items, only
            // the growth past that size is counted. Example: the caller passes 10 items and
            // nBufferSize is 50. The first flush happens at Count 50 and adds 50 - 10 = 40. The
            // list is then replaced and the baseline becomes 0, so 30 further rows add 30, for a
            // total of 70.
            int iStartDataCount = 0;

            if (RetrievedData != null)
            {
                // A null list leaves the baseline at 0. The list is created lazily below, and only
                // when the query returns rows.
                iStartDataCount = RetrievedData.Count;
            }

            try
            {
                // The new connection is assigned to both the using variable and the inherited
                // Connection field, so the using block disposes it when the read ends. After this
                // method returns, Connection still refers to that disposed object.
                using (SqlConnection conn = Connection = new SqlConnection(ConnectionString))
                {
                    // A new command is created on every read and stored in the inherited Command
                    // field. The previous command object is replaced, not disposed, here.
                    Command = new SqlCommand();

                    // Both fields were assigned just above. The block that follows holds the
                    // entire read, including the completion fire, so the completion event depends
                    // on this check passing.
                    if (Connection != null && Command != null)
                    {
                        Command.Connection = Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // Execution that takes longer than 60 seconds throws. The outer catch then
                        // logs the error, and the method returns only the count from batches
                        // already flushed.
                        Command.CommandTimeout = 60; // seconds

                        // Every batch sent to subscribers from this read carries this one-element
                        // type list. Subscribers can therefore route the event by type without
                        // looking at its records.
                        List<DataItemType> receivedDataTypes = new List<DataItemType>();
                        receivedDataTypes.Add(DataItemType.USBLRangeObsExternalAttitude);

                        // The connection is opened only after the command is fully set up. Any
                        // exception from Open or ExecuteReader goes to the outer catch.
                        Connection.Open();

                        Reader = Command.ExecuteReader();

                        // When no rows come back, RetrievedData is left exactly as passed, which
                        // may be null. The only thing that can still happen is the completion fire
                        // below.
                        if (Reader.HasRows)
                        {
                            // The retrieved data list will be somewhere to write the data we read.

                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Set up a dictionary for the data column info (for checking existence fast later on).

                            Dictionary<string, string> dictRetrievedDataColumnInfo = GetRetrievedDataColumnInfo();

                            // One DataItem is reused for every row. ExtractRecordsDataItem fills
                            // it for the current row, and its UIDs, timestamp and fix number are
                            // passed into the new objects before the next Read.
                            DataItem objDataItem = new DataItem();

                            // Set for each row through the out parameter below. It becomes the
                            // timestamp stored with each LoggerDataItem, separate from the
                            // observation's own TimeStamp.
                            CommonTime RecTimeStamp = CommonTime.MinValue;

                            while (Reader.Read())
                            {
                                // This call runs outside the per-row try block. If the shared
                                // columns fail to extract, the exception leaves the loop and ends
                                // the whole read through the outer catch. A failure in the per-row
                                // block only drops that one row.
                                ExtractRecordsDataItem(objDataItem, bReducedSet, dictRetrievedDataColumnInfo, out RecTimeStamp, DataItemType.USBLRangeObsExternalAttitude);

                                // Add attitude obs external specifics into a new sequence.

                                try
                                {
                                    // Retrieve the common attitude members and add into the entity.

                                    AttitudeType iAttitudeType = (AttitudeType)ExtractRecordsDataValue("AttitudeType", (byte)255, bReducedSet, dictRetrievedDataColumnInfo);
                                    // The extractor returns its default of 255 when the
                                    // AttitudeType column is missing or not selected in a reduced
                                    // set. That value is mapped to AttitudeType.Unknown, so such rows
                                    // get a defined enum member instead of a raw cast value.
                                    if ((int)iAttitudeType == 255)
                                    {
                                        iAttitudeType = AttitudeType.Unknown;
                                    }

                                    PhysicalObjectUID AttitudeSrc = null;
                                    // In a reduced set, the attitude source UID is rebuilt only
                                    // when the AttitudeSrcUID column was selected; otherwise
                                    // AttitudeSrc stays null. The type column is read with a
                                    // default of 0 in either case.
                                    if (bReducedSet == false || dictRetrievedDataColumnInfo.ContainsKey("AttitudeSrcUID") == true)
                                    {
                                        // Rebuilds the attitude source from the type number and
                                        // the raw value. SQLiteBulkInsert writes that same pair,
                                        // as GetStaticHashCode and Value, so the pair must
                                        // round-trip together.
                                        AttitudeSrc = (PhysicalObjectUID)PhysicalObjectUID.GenerateUIDFromHashCode(
                                            ExtractRecordsDataValue("AttitudeSrcUIDType", 0, bReducedSet, dictRetrievedDataColumnInfo),
                                            ExtractRecordsDataValue("AttitudeSrcUID", (long)0, bReducedSet, dictRetrievedDataColumnInfo));
                                    }

                                    double InsTime = ExtractRecordsDataValue("INSTime", 0.0d, bReducedSet, dictRetrievedDataColumnInfo);
                                    // Missing internal roll and pitch come back as NaN in this
                                    // reader. The SQLite reader uses 0.0 as the default for the
                                    // same two columns.
                                    double InternalRoll = ExtractRecordsDataValue("InternalRoll", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    double InternalPitch = ExtractRecordsDataValue("InternalPitch", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    // The EventID value is used twice below: once in the RangeObs
                                    // constructor and once in the composite constructor.
                                    int iEventID = ExtractRecordsDataValue("EventID", 0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // Retrieve VectorObs info and add into the entity.

                                    double Jx = ExtractRecordsDataValue("Kx", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // Columns Kx, Ky and Kz are read into Jx, Jy and Jz. A single
                                    // Valid column is read below and later supplies the validity
                                    // flag for all three axes of the vector.
                                    double Jy = ExtractRecordsDataValue("Ky", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // The three components default to 0.0, so a reduced set
                                    // without them gives a zero vector, not NaN.
                                    double Jz = ExtractRecordsDataValue("Kz", 0.0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // Only one validity flag is read for the vector.
                                    // SQLiteBulkInsert writes this column from JxJyValid and
                                    // always writes false to the per-axis columns.
                                    bool Valid = ExtractRecordsDataValue("Valid", false, bReducedSet, dictRetrievedDataColumnInfo);

                                    double FrequencyHz = ExtractRecordsDataValue("FrequencyHz", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double QBSum = ExtractRecordsDataValue("QBSum", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // The column is read with a byte default and then widened to
                                    // int, so the default here is 0.
                                    int GoodSamples = ExtractRecordsDataValue("GoodSamples", (byte)0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // DirectionSD is read as a double with a default of 0.0. It is
                                    // passed straight to the vector constructor below.
                                    double DirectionSD = ExtractRecordsDataValue("DirectionSD", 0.0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // Retrieve RangeObs info and add into the entity.

                                    long TravelTimeTicks = ExtractRecordsDataValue("TravelTime", (long)0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // Defaults to false, so a row without this column is rebuilt
                                    // with its travel time marked not valid.
                                    bool TravelTimeValid = ExtractRecordsDataValue("TravelTimeValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    double SignalLevel = ExtractRecordsDataValue("SignalLevel", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double SignalNoiseRatio = ExtractRecordsDataValue("SignalNoiseRatio", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // Doppler, like SignalLevel and SignalNoiseRatio, defaults to
                                    // 0.0, so these missing values cannot be told apart from real
                                    // zeros once read.
                                    double Doppler = ExtractRecordsDataValue("Doppler", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    long PulseLengthTicks = ExtractRecordsDataValue("PulseLength", (long)0, bReducedSet, dictRetrievedDataColumnInfo);
                                    long RangeSDTicks = ExtractRecordsDataValue("RangeSD", (long)0, bReducedSet, dictRetrievedDataColumnInfo);
                                    int CrossCorrelation = ExtractRecordsDataValue("CrossCorrelation", 0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // The DecibelVoltage column is read into the RangeObs
                                    // AmplitudeValue. The insert path writes it back from
                                    // Diagnostics.AmplitudeValue.
                                    int AmplitudeValue = ExtractRecordsDataValue("DecibelVoltage", 0, bReducedSet, dictRetrievedDataColumnInfo);
                                    int InterferenceLevelValue = ExtractRecordsDataValue("InterferenceLevel", 0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // Pitch, roll and heading come from the PitchRollHeadingObs
                                    // join (alias prh). They become the external attitude of the
                                    // composite, separate from the internal roll and pitch above.
                                    double Pitch = ExtractRecordsDataValue("Pitch", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Roll = ExtractRecordsDataValue("Roll", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // Heading defaults to 0.0 like pitch and roll, so a reduced
                                    // set without these columns gives a level attitude pointing at
                                    // zero heading.
                                    double Heading = ExtractRecordsDataValue("Heading", 0.0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // A value of 0 means either no stored transmission time or the
                                    // column not being selected on a schema older than 1.00.00.20.
                                    // Both cases are handled by the same non-zero check further
                                    // down.
                                    long TxTimeTicks = ExtractRecordsDataValue("TimeOfTransmission", (long)0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // Ticks convert directly with no scaling. The insert path
                                    // stores TravelTime.Ticks, so the value round-trips exactly.
                                    TimeSpan TravelTime = new TimeSpan(TravelTimeTicks);
                                    // PulseLength is rebuilt from its ticks in the same way as
                                    // TravelTime.
                                    TimeSpan PulseLength = new TimeSpan(PulseLengthTicks);
                                    // RangeSD is also stored as ticks, so here a spread is
                                    // expressed as a TimeSpan and not as a distance.
                                    TimeSpan RangeSD = new TimeSpan(RangeSDTicks);

                                    // Nodes info for RangeObs will go into lists in preparation for construction:
                                    // NodeID1-4, TAT1-4, TxAssocUID1-4, RxAssocUID1-4.

                                    List<DeviceUID> NodeIDs = new List<DeviceUID>()
                                        {ExtractNullableDeviceUID("NodeID1", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableDeviceUID("NodeID2", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableDeviceUID("NodeID3", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableDeviceUID("NodeID4", bReducedSet, dictRetrievedDataColumnInfo)};

                                    // The four node slots are read by position. Index k of
                                    // NodeIDs, Nodes_TurnaroundTimes, Nodes_TxAssocIDs and
                                    // Nodes_RxAssocIDs all belong to node k+1, and they are passed
                                    // in that order to the RangeObs constructor. Every slot is
                                    // read through its Nullable helper, whether or not the record
                                    // actually had that many nodes.
                                    List<TimeSpan> Nodes_TurnaroundTimes = new List<TimeSpan>()
                                        {ExtractNullableTimeSpan("TAT1", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableTimeSpan("TAT2", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableTimeSpan("TAT3", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableTimeSpan("TAT4", bReducedSet, dictRetrievedDataColumnInfo)};

                                    // Transmit association UIDs for nodes 1 to 4. They are read
                                    // through the nullable helper because the insert path writes
                                    // these columns only for nodes that have a non-null
                                    // association.
                                    List<AssociationUID> Nodes_TxAssocIDs = new List<AssociationUID>()
                                        {ExtractNullableAssociationUID("TxAssocUID1", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableAssociationUID("TxAssocUID2", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableAssociationUID("TxAssocUID3", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableAssociationUID("TxAssocUID4", bReducedSet, dictRetrievedDataColumnInfo)};

                                    // Receive association UIDs, with the same slot order and
                                    // nullable handling as the transmit list.
                                    List<AssociationUID> Nodes_RxAssocIDs = new List<AssociationUID>()
                                        {ExtractNullableAssociationUID("RxAssocUID1", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableAssociationUID("RxAssocUID2", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableAssociationUID("RxAssocUID3", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractNullableAssociationUID("RxAssocUID4", bReducedSet, dictRetrievedDataColumnInfo)};

                                    // RangeObs may return BVO data if requested.
                                    RangeObsUID bvoUID = new RangeObsUID(objDataItem.ObsUID.Value);
                                    // The same ObsUID value is wrapped in three UID types:
                                    // RangeObsUID for the range part, USBLVectorObsUID for the
                                    // vector part, and USBLRangeObsUID for the composite. All
                                    // three objects therefore carry one key, just as the joined
                                    // table rows do.
                                    USBLVectorObsUID uvobsUID = new USBLVectorObsUID(objDataItem.ObsUID.Value);
                                    USBLRangeObsUID rvobsUID = new USBLRangeObsUID(objDataItem.ObsUID.Value);

                                    int iBeaconVectorObsCrossCorrelation = ExtractRecordsDataValue("BvoCrossCorrelation", 0, bReducedSet, dictRetrievedDataColumnInfo);
                                    int iBeaconVectorObsAmplitude = ExtractRecordsDataValue("BvoDecibelVoltage", 0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // The signal-to-noise default is NaN, not 0, because this
                                    // value is used as the test for whether a beacon vector exists
                                    // at all.
                                    double dBeaconVectorObsSignalToNoiseRatio = ExtractRecordsDataValue("BvoSignalNoiseRatio", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    int iBeaconVectorObsInterferenceLevel = ExtractRecordsDataValue("BvoInterferenceLevel", 0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // The beacon vector components default to NaN, so a beacon
                                    // vector built without these columns has undefined components,
                                    // not zeros.
                                    double Bvo_Jx = ExtractRecordsDataValue("BvoKx", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_Jy = ExtractRecordsDataValue("BvoKy", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_Jz = ExtractRecordsDataValue("BvoKz", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Bvo_JKxValid = ExtractRecordsDataValue("BvoKxValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Bvo_JKyValid = ExtractRecordsDataValue("BvoKyValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Bvo_JKzValid = ExtractRecordsDataValue("BvoKzValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Bvo_JxJyValid = ExtractRecordsDataValue("BvoValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_FrequencyHz = ExtractRecordsDataValue("BvoFrequencyHz", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_QJSum = ExtractRecordsDataValue("BvoQBSum", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    // Read with a byte default and widened to int, like
                                    // GoodSamples for the main vector.
                                    int Bvo_GoodSamples = ExtractRecordsDataValue("BvoGoodSamples", (byte)0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_DirectionSD = ExtractRecordsDataValue("BvoDirectionSD", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_SoundVelocity = ExtractRecordsDataValue("BvoSoundVelocity", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    // Defaults to false when the column is absent.
                                    bool Bvo_Calibrated = ExtractRecordsDataValue("BvoCalibrated", false, bReducedSet, dictRetrievedDataColumnInfo);

                                    // Stays null unless the test below passes.
                                    // RangeObs.BeaconVectorObs is then null, which in turn makes
                                    // SQLiteBulkInsert skip the BeaconVectorObs row when such a
                                    // record is written back.
                                    BeaconVectorObs bvo = null;
                                    // A beacon vector is built only when BvoSignalNoiseRatio came
                                    // back as a number. When the extractor returns its NaN
                                    // default, the other Bvo values are read but thrown away.
                                    if (!double.IsNaN(dBeaconVectorObsSignalToNoiseRatio))
                                    {
                                        // The object initializer sets Diagnostics and Vector
                                        // members in place on the new object. The beacon vector's
                                        // timestamp is copied from the shared row item.
                                        bvo = new BeaconVectorObs
                                        {
                                            Diagnostics =
                                            {
                                                CrossCorrelationValue = iBeaconVectorObsCrossCorrelation,
                                                SignalToNoiseValue = dBeaconVectorObsSignalToNoiseRatio,
                                                AmplitudeValue = iBeaconVectorObsAmplitude,
                                                InterferenceLevelValue = iBeaconVectorObsInterferenceLevel
                                            },
                                            Vector =
                                            {
                                                TimeStamp = objDataItem.TimeStamp,
                                                Jx = Bvo_Jx,
                                                Jy = Bvo_Jy,
                                                Jz = Bvo_Jz
                                            }
                                        };
                                        // The three per-axis flags are written into ValidArray at
                                        // indexes 0 to 2. This relies on the new vector's JxJyJz
                                        // already holding at least three entries. If it holds
                                        // fewer, the row's exception handler logs the error and
                                        // the row is dropped.
                                        bvo.Vector.JxJyJz.ValidArray[0] = Bvo_JKxValid;
                                        bvo.Vector.JxJyJz.ValidArray[1] = Bvo_JKyValid;
                                        bvo.Vector.JxJyJz.ValidArray[2] = Bvo_JKzValid;
                                        // The combined flag is stored separately from the per-axis
                                        // flags, matching the separate BvoValid column.
                                        bvo.Vector.JxJyValid = Bvo_JxJyValid;
                                        bvo.Vector.FrequencyHz = Bvo_FrequencyHz;
                                        bvo.Vector.QJSum = Bvo_QJSum;
                                        bvo.Vector.GoodSamples = Bvo_GoodSamples;
                                        bvo.Vector.DirectionSD = Bvo_DirectionSD;
                                        bvo.SoundVelocity = Bvo_SoundVelocity;
                                        bvo.Calibrated = Bvo_Calibrated;
                                    }

                                    // Get the range obs.

                                    RangeObs robs = new RangeObs(
                                        bvoUID, //rangeObsUID
                                        objDataItem.SourceUID,
                                        objDataItem.ParentUID,
                                        objDataItem.AssocUID,
                                        objDataItem.TimeStamp,
                                        TravelTime,
                                        TravelTimeValid,
                                        SignalLevel,
                                        SignalNoiseRatio,
                                        Doppler,
                                        PulseLength,
                                        RangeSD,
                                        NodeIDs[0],
                                        Nodes_TurnaroundTimes[0],
                                        Nodes_TxAssocIDs[0],
                                        Nodes_RxAssocIDs[0],
                                        NodeIDs[1],
                                        Nodes_TurnaroundTimes[1],
                                        Nodes_TxAssocIDs[1],
                                        Nodes_RxAssocIDs[1],
                                        NodeIDs[2],
                                        Nodes_TurnaroundTimes[2],
                                        Nodes_TxAssocIDs[2],
                                        Nodes_RxAssocIDs[2],
                                        NodeIDs[3],
                                        Nodes_TurnaroundTimes[3],
                                        Nodes_TxAssocIDs[3],
                                        Nodes_RxAssocIDs[3],
                                        iEventID)
                                    {
                                        // The initializer runs after the long constructor.
                                        // FixNumber and the three diagnostic values are set as
                                        // properties because the constructor has no parameters for
                                        // them.
                                        FixNumber = objDataItem.FixNumber,
                                        CrossCorrelationValue = CrossCorrelation,
                                        AmplitudeValue = AmplitudeValue,
                                        InterferenceLevelValue = InterferenceLevelValue,
                                        BeaconVectorObs = bvo
                                    };

                                    // Zero ticks means no transmission time. TimeOfTransmission is
                                    // then left as RangeObs initialises it; otherwise the ticks
                                    // are paired with the originator of the record's own
                                    // timestamp.
                                    if (TxTimeTicks != 0)
                                    {
                                        // The originator is taken from robs.TimeStamp, which was
                                        // set from objDataItem.TimeStamp, so transmission and
                                        // reception times share one time source.
                                        robs.TimeOfTransmission = new InstrumentTime(
                                                                        TxTimeTicks,
                                                                        robs.TimeStamp.Originator);
                                    }

                                    // Create the USBLVectorObs

                                    USBLVectorObs vobs = new USBLVectorObs(
                                        uvobsUID,
                                        objDataItem.SourceUID,
                                        objDataItem.ParentUID,
                                        objDataItem.AssocUID,
                                        objDataItem.TimeStamp,
                                        Jx,
                                        Jy,
                                        Jz,
                                        Valid,
                                        Valid,
                                        Valid,
                                        FrequencyHz,
                                        QBSum,
                                        GoodSamples,
                                        DirectionSD
                                        )
                                    {
                                        FixNumber = objDataItem.FixNumber
                                    };

                                    // The vector part above was built with the single Valid flag
                                    // passed three times, once per axis. The composite takes the
                                    // range and vector parts, the attitude source and the external
                                    // pitch, roll and heading. The event ID and frequency are
                                    // passed again, and the internal attitude values, INS time and
                                    // attitude type are set through the initializer.
                                    USBLRangeObsExternalAttitude extAtt = new USBLRangeObsExternalAttitude(
                                        rvobsUID,
                                        objDataItem.SourceUID,
                                        objDataItem.ParentUID,
                                        objDataItem.AssocUID,
                                        objDataItem.TimeStamp,
                                        robs,
                                        vobs,
                                        AttitudeSrc,
                                        Pitch,
                                        Roll,
                                        Heading,
                                        iEventID,
                                        FrequencyHz)
                                    {
                                        AttitudeType = iAttitudeType,
                                        INSTime = InsTime,
                                        InternalPitch = InternalPitch,
                                        InternalRoll = InternalRoll,
                                        FixNumber = objDataItem.FixNumber
                                    };
                                    // Each record is stored with RecTimeStamp from
                                    // ExtractRecordsDataItem, not with objDataItem.TimeStamp. The
                                    // record is added only after every part was built without
                                    // error.
                                    RetrievedData.Add(new LoggerDataItem(
                                        extAtt,
                                        RecTimeStamp));

                                }
                                catch (Exception ex)
                                {
                                    // A failure while building one row is logged under a separate
                                    // event number from the read-level handler, and that row is
                                    // left out. The loop continues, and the buffer check below
                                    // still runs for the row.
                                    WindowsEvent.Log(
                                        ex,
                                        "[LOG]:[UROL] Unexpected exception thrown when extracting obs data.",
                                        51618);
                                }

                                // Fire the retrieved data to subscribers if using interim buffering.

                                if (RxDataHandler != null &&
                                    RetMethod == eDataRetrievalMethod.Buffered &&
                                    RetrievedData.Count == nBufferSize)
                                {
                                    // In interim mode the batch is fired when the list reaches
                                    // exactly nBufferSize. For example, with nBufferSize 100 and
                                    // an empty starting list, rows 100, 200 and so on each trigger
                                    // a fire with the completed flag false. The list object itself
                                    // is passed in the event arguments.
                                    RxDataHandler.Fire(
                                        this,
                                        new ReceivedLoggerDataEventArgs(
                                            RetrievedData,
                                            receivedDataTypes,
                                            false));

                                    // Update the count info and create a new list to store the next
                                    // retrieved logger data.

                                    iRetrievedDataCount += (RetrievedData.Count - iStartDataCount);

                                    // A new list is assigned instead of clearing the fired one, so
                                    // the fired object stays with the event. Because RetrievedData
                                    // is a ref parameter, the caller gets back only the rows read
                                    // after the last flush.
                                    RetrievedData = new List<ILoggerDataItem>();

                                    // The new list starts empty, so every later item counts in
                                    // full.
                                    iStartDataCount = 0;
                                }
                            }
                        }

                        // Close DataReader.
                        Reader.Close();

                        // Fire retrieved data with a completed flag if requested.

                        if (RxDataHandler != null)
                        {
                            // In a read that spans several repositories, only the last one sends
                            // the completion event. It carries the remaining tail, which may be
                            // empty, or null if there were no rows and the caller passed null.
                            if (bLastRepository)
                            {
                                // The completion event reuses the same type list and sets the
                                // completed flag to true, so subscribers can tell the final
                                // delivery from the interim batches.
                                RxDataHandler.Fire(
                                    this,
                                    new ReceivedLoggerDataEventArgs(
                                        RetrievedData,
                                        receivedDataTypes,
                                        true));
                            }

                            // RetrievedData can be null here only when the query returned no rows
                            // and the caller passed null. In that case there is nothing to count.
                            if (RetrievedData != null)
                            {
                                iRetrievedDataCount += (RetrievedData.Count - iStartDataCount);
                            }
                        }

                    } // if (Connection != null && Command != null))

                    // Closes the connection explicitly before the using block disposes it. The
                    // reader was already closed above, so this runs after all rows have been read.
                    Connection.Close();
                } // using (SqlConnection conn = Connection = new SqlConnection(ConnectionString))
            }

            // Handle exceptions.

            catch (Exception ex)
            {
                // Catches failures in connecting, executing or reading, and also any exception
                // thrown by a subscriber from inside Fire. Any count already collected is still
                // returned below.
                WindowsEvent.Log(
                    ex,
                    "[LOG]:[UROL] Unexpected exception thrown when reading data.",
                    51619);
            }

            // The number of records added by this call, including those already handed to
            // subscribers in earlier batches.
            return iRetrievedDataCount;
        }

        /// <summary>
        /// Builds the T-SQL text as SET NOCOUNT ON, then SELECT with the TOP fragment and the
        /// column list, then the FROM joins, the WHERE clause and ORDER BY. The full column list
        /// depends on version checks against the schema: FixNumber, the range diagnostics and
        /// beacon columns, TimeOfTransmission, and the form of the timestamp columns. A
        /// caller-supplied field list replaces the full column list but keeps the same joins and
        /// filters.
        /// </summary>
        private string GenerateTSQLStatement(
            List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits,
            int CumulativeDataCount)
        {
            // Stays empty if any step throws, so callers get no query at all rather than a partly
            // built one.
            string strReadSQL = "";

            try
            {
                // Arrange the WHERE clause parts into a list. This will make them easier to combine later.

                List<string> lstWhereStatementList = new List<string>();

                // Retrieve the type of select statement to apply based on the periodic setting.
				
				string strTopN = GetTopN(DataLimits);

                // SET NOCOUNT ON added to prevent extra result sets from
                // interfering with SELECT statements.

                const string strSetNoCountOn = "SET NOCOUNT ON ";

                // Retrieve the columns that are selected.

                string strReadColumnList = "";

                // A null Fields value means the full column list. Otherwise GetSelectedColumnsSQL
                // decides the columns, and the readers' reduced-set checks cope with columns that
                // are absent.
                if (DataLimits.Fields == null)
                {
                    string strFixNumber = "";
                    string strJoinRetrievalFix = "";
                    string strJoinRetrievalBvo = "";
                    string strJoinRetrievalTx = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        strFixNumber = " a.[FixNumber],";
                    }
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        // This fragment starts with a comma because it is added after prh.Heading,
                        // the last fixed column. The other fragments end with a comma because they
                        // sit in the middle of the list. It must stay in step with the
                        // BeaconVectorObs join further down, which supplies alias b.
                        strJoinRetrievalBvo = ", b.BvoCrossCorrelation, b.BvoDecibelVoltage, b.BvoSignalNoiseRatio, b.BvoInterferenceLevel, b.BvoKx, b.BvoKy, b.BvoKz, " +
                                    "b.BvoKxValid, b.BvoKyValid, b.BvoKzValid, b.BvoValid, b.BvoFrequencyHz, b.BvoQBSum, b.BvoGoodSamples, b.BvoDirectionSD, b.BvoSoundVelocity, b.BvoCalibrated ";
                        strJoinRetrievalFix = " r.CrossCorrelation, r.DecibelVoltage, r.InterferenceLevel,";
                    }
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.20", DataLimits.SchemaVersion) >= 0)
                    {
                        // Its trailing comma and space lead straight into n.NodeID1. When this
                        // fragment is empty, the comma after r.RangeSD or after the diagnostics
                        // fragment separates the columns instead.
                        strJoinRetrievalTx = " r.TimeOfTransmission, ";
                    }
                    strReadColumnList = " a.ObsUID, a.SourceUID, a.SourceUIDType, a.ParentUID, a.ParentUIDType, a.AssocUID, ";
                    if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0)
					{
						strReadColumnList += " a.[TimeStamp], a.[CommonTimeStampTicks], a.[InstrumentTimeStampTicks], a.[TimeOriginatorUID],";
					}
					else
					{
						strReadColumnList += " a.[TimeStamp], a.[TimeStampNanoSeconds], a.[PtpTimeStampNanoSeconds],";
					}
					// On a schema that passes every check, the list reads: identity and timestamp
					// columns, FixNumber, attitude columns, internal attitude and EventID, vector
					// columns, range columns, diagnostics, TimeOfTransmission, the four node
					// groups, pitch, roll and heading, then the Bvo columns. Column names are what
					// the readers look up, so renaming one here means changing the matching
					// Extract call.
					strReadColumnList +=
                        strFixNumber +
                        " a.[AttitudeType], a.[INSTime], a.[AttitudeSrcUID], a.[AttitudeSrcUIDType], " +
                        "u.InternalRoll, u.InternalPitch, u.EventID, " +
                        "v.Kx, v.Ky, v.Kz, v.Valid, v.FrequencyHz, v.QBSum, v.GoodSamples, v.DirectionSD, " +
                        "r.TravelTime, r.TravelTimeValid, r.SignalLevel, r.SignalNoiseRatio, r.Doppler, r.PulseLength, r.RangeSD," +
                        strJoinRetrievalFix +
                        strJoinRetrievalTx +
                        " n.NodeID1, n.TAT1, n.TxAssocUID1, n.RxAssocUID1, n.NodeID2, n.TAT2, n.TxAssocUID2, n.RxAssocUID2, " +
                        "n.NodeID3, n.TAT3, n.TxAssocUID3, n.RxAssocUID3, n.NodeID4, n.TAT4, n.TxAssocUID4, n.RxAssocUID4, " +
                        "prh.Pitch, prh.Roll, prh.Heading " +
                        strJoinRetrievalBvo;
                }
                else
                {
                    // A custom field list still uses the same FROM clause, so its columns may
                    // refer to any of the aliases a, u, v, r, n, prh, and b when the beacon join
                    // is present.
                    strReadColumnList = GetSelectedColumnsSQL(DataLimits);
                }

                // Build the statement.

                string strBvoJoin = "";
                if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                {
                    strBvoJoin = "LEFT OUTER JOIN BeaconVectorObs b ON u.ObsUID = b.ObsUID ";
                }

                // The TOP fragment goes straight after SELECT, where T-SQL expects a row limit.
                // GetTopN controls its own spacing.
                string strReadSelect = "SELECT " + strTopN + strReadColumnList;
                // The other tables use inner joins on ObsUID, so an observation missing a row in
                // any one of USBLRangeObs, USBLVectorObs, RangeObs, Nodes or PitchRollHeadingObs
                // is not returned. The string ends with a space so that the beacon join or WHERE
                // can follow.
                string strReadFrom = "FROM USBLRangeObsExternalAttitude a JOIN USBLRangeObs u ON a.ObsUID = u.ObsUID JOIN USBLVectorObs v ON u.ObsUID = v.ObsUID JOIN RangeObs r ON u.ObsUID = r.ObsUID JOIN Nodes n ON u.ObsUID = n.ObsUID JOIN PitchRollHeadingObs prh ON u.ObsUID = prh.ObsUID " + strBvoJoin;

                // Generate the WHERE clauses.

                string strWhereClause = GenerateTSQLWhereDateClause(DataLimits, "a", false);
                // The date filter is built against alias a. Each fragment then goes through
                // AddWhereClauseToList, and GetWhereClauseFromList joins whatever was added into
                // the final clause.
                AddWhereClauseToList(ref lstWhereStatementList, strWhereClause);

                string strSourceClause = GetSelectedSources(Sources);
                // The source, parent and association filters are built from the three lists by the
                // inherited helpers.
                AddWhereClauseToList(ref lstWhereStatementList, strSourceClause);

                string strParentClause = GetSelectedParents(Parents);
                AddWhereClauseToList(ref lstWhereStatementList, strParentClause);

                string strAssociationClause = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref lstWhereStatementList, strAssociationClause);

                string strDecimateBy = GetDecimation(DataLimits);
                // Decimation is applied as one more WHERE fragment, so it filters rows in the
                // database rather than in the readers.
                AddWhereClauseToList(ref lstWhereStatementList, strDecimateBy);

                // No separators are added when the pieces are joined below, so each piece supplies
                // its own spacing. This is why SET NOCOUNT ON ends with a space, and why the FROM
                // text and join text end with one too.
                string strFinalWhereStatement = GetWhereClauseFromList(lstWhereStatementList);

                // Get the ordering to specify, for UTC time sorting on either or both tables.

                string strSQLOrderBy = GetOrderBySQL(DataLimits, "a.");

                // Put it all together.

                strReadSQL = strSetNoCountOn +
                            strReadSelect +
                            strReadFrom +
                            strFinalWhereStatement +
                            strSQLOrderBy;
            }
            catch (System.Exception ex)
            {
                // Only the exception is logged, and the empty string is returned.
                WindowsEvent.Log(ex);
            }

            return strReadSQL;
        }

        /// <summary>
        /// Writes every item in bucket.DataBuffer as one row each in USBLRangeObsExternalAttitude,
        /// USBLRangeObs, RangeObs, Nodes and USBLVectorObs, and also in BeaconVectorObs when the
        /// item has one. Six commands are set up once in nested using blocks, all on SQLiteCon and
        /// enlisted in SQLiteTrans. Their parameter objects are created once and only their Values
        /// change per item, so a value set for one item stays for the next unless it is
        /// overwritten. This method never commits or rolls back. Each DataBuffer element is cast to
        /// USBLRangeObsExternalAttitude, so an element of another type throws InvalidCastException.
        /// </summary>
        public override bool SQLiteBulkInsert(ApplicationDataTable bucket)
        {
            // Becomes true only after every item has been inserted. Any failure leaves the method
            // through the rethrow below, not through a false return.
            bool bSuccess = false;
            try
            {
                // Collects, across the whole bucket, the names passed to ExtractDoubleNoNulls,
                // such as SignalLevel or BeaconVectorObs.Jx. The collected names go to the bounds
                // alarm check after all inserts have run.
                List<string> lstBadValueNames = new List<string>();

                // USBLRangeObsExternalAttitude insert

                using (SQLiteCommand USBLRangeObsExternalAttitudeInsertSQLiteCmd = new SQLiteCommand(this.SQLiteCon))
                {
                    // Each parameter is created against its command here and added to the
                    // command's Parameters in a separate step below. For every table, the order of
                    // the Add calls matches the column order of the INSERT text.
                    SQLiteParameter USBLRangeObsExternalAttitude_ObsUID = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@ObsUID", DbType.Int64);
                    SQLiteParameter USBLRangeObsExternalAttitude_SourceUID = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@SourceUID", DbType.Int64);
                    SQLiteParameter USBLRangeObsExternalAttitude_SourceUIDType = CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@SourceUIDType", DbType.Int64);
                    SQLiteParameter USBLRangeObsExternalAttitude_ParentUID = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@ParentUID", DbType.Int64);
                    SQLiteParameter USBLRangeObsExternalAttitude_ParentUIDType = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@ParentUIDType", DbType.Int64);
                    SQLiteParameter USBLRangeObsExternalAttitude_AssocUID = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@AssocUID", DbType.Int64);
                    SQLiteParameter USBLRangeObsExternalAttitude_TimeStamp = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@TimeStamp", DbType.DateTime2);
                    SQLiteParameter USBLRangeObsExternalAttitude_TimeStampNanoSeconds = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@TimeStampNanoSeconds", DbType.Int64);
                    SQLiteParameter USBLRangeObsExternalAttitude_PtpTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
                    // FixNumber is written with the same UInt32 type in all four tables that carry
                    // it.
                    SQLiteParameter USBLRangeObsExternalAttitude_FixNumber = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@FixNumber", DbType.UInt32);
                    SQLiteParameter USBLRangeObsExternalAttitude_AttitudeType = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@AttitudeType", DbType.Int32);
                    SQLiteParameter USBLRangeObsExternalAttitude_INSTime = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@INSTime", DbType.Double);
                    // The attitude source is stored as a value plus a separate type column. The
                    // readers rebuild the UID from this pair.
                    SQLiteParameter USBLRangeObsExternalAttitude_AttitudeSrcUID = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@AttitudeSrcUID", DbType.Int64);
                    SQLiteParameter USBLRangeObsExternalAttitude_AttitudeSrcUIDType = this.CreateSQLiteParamWithValues(USBLRangeObsExternalAttitudeInsertSQLiteCmd, "@AttitudeSrcUIDType", DbType.Int16);

                    // One row per observation. ObsUID is the key that the read statements use to
                    // join the other tables to this one.
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.CommandText =
                        "INSERT INTO USBLRangeObsExternalAttitude (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, AttitudeType, INSTime, AttitudeSrcUID, AttitudeSrcUIDType) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @AttitudeType, @INSTime, @AttitudeSrcUID, @AttitudeSrcUIDType);";
                    // Every command is enlisted in the same transaction, so all rows from the
                    // bucket become visible together or not at all, depending on what the
                    // transaction's owner does.
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Transaction = SQLiteTrans;
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_ObsUID);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_SourceUID);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_SourceUIDType);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_ParentUID);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_ParentUIDType);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_AssocUID);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_TimeStamp);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_TimeStampNanoSeconds);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_PtpTimeStampNanoSeconds);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_FixNumber);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_AttitudeType);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_INSTime);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_AttitudeSrcUID);
                    USBLRangeObsExternalAttitudeInsertSQLiteCmd.Parameters.Add(USBLRangeObsExternalAttitude_AttitudeSrcUIDType);

                    // USBLRangeObs insert

                    using (SQLiteCommand USBLRangeObsInsertSQLiteCmd = new SQLiteCommand(this.SQLiteCon))
                    {
                        // The USBLRangeObs row carries the internal roll, internal pitch and
                        // EventID. The readers read them back through the join alias u.
                        SQLiteParameter USBLRangeObs_ObsUID = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@ObsUID", DbType.Int64);
                        SQLiteParameter USBLRangeObs_SourceUID = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@SourceUID", DbType.Int64);
                        SQLiteParameter USBLRangeObs_SourceUIDType = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@SourceUIDType", DbType.Int64);
                        SQLiteParameter USBLRangeObs_ParentUID = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@ParentUID", DbType.Int64);
                        SQLiteParameter USBLRangeObs_ParentUIDType = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@ParentUIDType", DbType.Int64);
                        SQLiteParameter USBLRangeObs_AssocUID = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@AssocUID", DbType.Int64);
                        SQLiteParameter USBLRangeObs_TimeStamp = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@TimeStamp", DbType.DateTime2);
                        SQLiteParameter USBLRangeObs_TimeStampNanoSeconds = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@TimeStampNanoSeconds", DbType.Int64);
                        SQLiteParameter USBLRangeObs_PtpTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
                        SQLiteParameter USBLRangeObs_FixNumber = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@FixNumber", DbType.UInt32);
                        SQLiteParameter USBLRangeObs_InternalRoll = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@InternalRoll", DbType.Double);
                        SQLiteParameter USBLRangeObs_InternalPitch = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@InternalPitch", DbType.Double);
                        SQLiteParameter USBLRangeObs_EventID = this.CreateSQLiteParamWithValues(USBLRangeObsInsertSQLiteCmd, "@EventID", DbType.Int32);

                        USBLRangeObsInsertSQLiteCmd.CommandText =
                            "INSERT INTO USBLRangeObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, InternalRoll, InternalPitch, EventID) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @InternalRoll, @InternalPitch, @EventID);";
                        USBLRangeObsInsertSQLiteCmd.Transaction = SQLiteTrans;
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_ObsUID);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_SourceUID);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_SourceUIDType);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_ParentUID);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_ParentUIDType);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_AssocUID);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_TimeStamp);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_TimeStampNanoSeconds);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_PtpTimeStampNanoSeconds);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_FixNumber);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_InternalRoll);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_InternalPitch);
                        USBLRangeObsInsertSQLiteCmd.Parameters.Add(USBLRangeObs_EventID);

                        // RangeObs insert

                        using (SQLiteCommand RangeObsInsertSQLiteCmd = new SQLiteCommand(this.SQLiteCon))
                        {
                            // The RangeObs row holds the range measurement and its diagnostics,
                            // keyed by the same ObsUID.
                            SQLiteParameter RangeObs_ObsUID = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@ObsUID", DbType.Int64);
                            SQLiteParameter RangeObs_SourceUID = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@SourceUID", DbType.Int64);
                            SQLiteParameter RangeObs_SourceUIDType = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@SourceUIDType", DbType.Int64);
                            SQLiteParameter RangeObs_ParentUID = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@ParentUID", DbType.Int64);
                            SQLiteParameter RangeObs_ParentUIDType = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@ParentUIDType", DbType.Int64);
                            SQLiteParameter RangeObs_AssocUID = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@AssocUID", DbType.Int64);
                            SQLiteParameter RangeObs_TimeStamp = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@TimeStamp", DbType.DateTime2);
                            SQLiteParameter RangeObs_TimeStampNanoSeconds = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@TimeStampNanoSeconds", DbType.Int64);
                            SQLiteParameter RangeObs_PtpTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
                            SQLiteParameter RangeObs_FixNumber = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@FixNumber", DbType.UInt32);
                            SQLiteParameter RangeObs_TravelTime = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@TravelTime", DbType.Int64);
                            SQLiteParameter RangeObs_TravelTimeValid = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@TravelTimeValid", DbType.Boolean);
                            SQLiteParameter RangeObs_SignalLevel = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@SignalLevel", DbType.Double);
                            SQLiteParameter RangeObs_SignalNoiseRatio = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@SignalNoiseRatio", DbType.Double);
                            SQLiteParameter RangeObs_Doppler = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@Doppler", DbType.Double);
                            SQLiteParameter RangeObs_PulseLength = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@PulseLength", DbType.Int64);
                            SQLiteParameter RangeObs_RangeSD = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@RangeSD", DbType.Int64);
                            SQLiteParameter RangeObs_CrossCorrelation = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@CrossCorrelation", DbType.Int32);
                            SQLiteParameter RangeObs_DecibelVoltage = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@DecibelVoltage", DbType.Int32);
                            SQLiteParameter RangeObs_InterferenceLevel = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@InterferenceLevel", DbType.Int32);
                            // TimeOfTransmission is written as ticks. The readers treat 0 as no
                            // transmission time.
                            SQLiteParameter RangeObs_TimeOfTransmission = this.CreateSQLiteParamWithValues(RangeObsInsertSQLiteCmd, "@TimeOfTransmission", DbType.Int64);

                            RangeObsInsertSQLiteCmd.CommandText =
                                "INSERT INTO RangeObs (ObsUID, SourceUID, SourceUIDType, ParentUID, ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds, PtpTimeStampNanoSeconds, FixNumber, TravelTime, TravelTimeValid, SignalLevel, SignalNoiseRatio, Doppler, PulseLength, RangeSD, CrossCorrelation, DecibelVoltage, InterferenceLevel, TimeOfTransmission) VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType, @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds, @FixNumber, @TravelTime, @TravelTimeValid, @SignalLevel, @SignalNoiseRatio, @Doppler, @PulseLength, @RangeSD, @CrossCorrelation, @DecibelVoltage, @InterferenceLevel, @TimeOfTransmission);";
                            RangeObsInsertSQLiteCmd.Transaction = SQLiteTrans;
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_ObsUID);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_SourceUID);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_SourceUIDType);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_ParentUID);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_ParentUIDType);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_AssocUID);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_TimeStamp);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_TimeStampNanoSeconds);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_PtpTimeStampNanoSeconds);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_FixNumber);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_TravelTime);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_TravelTimeValid);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_SignalLevel);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_SignalNoiseRatio);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_Doppler);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_PulseLength);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_RangeSD);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_CrossCorrelation);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_DecibelVoltage);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_InterferenceLevel);
                            RangeObsInsertSQLiteCmd.Parameters.Add(RangeObs_TimeOfTransmission);

                            // Nodes obs insert

                            using (SQLiteCommand NodesInsertSQLiteCmd = new SQLiteCommand(this.SQLiteCon))
                            {
                                // The Nodes table has no source or parent columns, only ObsUID,
                                // TimeStamp and four groups of five node columns.
                                SQLiteParameter Nodes_ObsUID = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@ObsUID", DbType.Int64);
                                SQLiteParameter Nodes_TimeStamp = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@TimeStamp", DbType.DateTime2);
                                SQLiteParameter Nodes_NodeID1 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@NodeID1", DbType.Int64);
                                SQLiteParameter Nodes_NodeID1Type = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@NodeID1Type", DbType.Int64);
                                SQLiteParameter Nodes_TAT1 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@TAT1", DbType.Int64);
                                SQLiteParameter Nodes_TxAssocUID1 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@TxAssocUID1", DbType.Int64, true);
                                SQLiteParameter Nodes_RxAssocUID1 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@RxAssocUID1", DbType.Int64, true);
                                SQLiteParameter Nodes_NodeID2 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@NodeID2", DbType.Int64, true);
                                SQLiteParameter Nodes_NodeID2Type = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@NodeID2Type", DbType.Int64, true);
                                SQLiteParameter Nodes_TAT2 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@TAT2", DbType.Int64, true);
                                SQLiteParameter Nodes_TxAssocUID2 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@TxAssocUID2", DbType.Int64, true);
                                SQLiteParameter Nodes_RxAssocUID2 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@RxAssocUID2", DbType.Int64, true);
                                SQLiteParameter Nodes_NodeID3 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@NodeID3", DbType.Int64, true);
                                SQLiteParameter Nodes_NodeID3Type = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@NodeID3Type", DbType.Int64, true);
                                SQLiteParameter Nodes_TAT3 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@TAT3", DbType.Int64, true);
                                SQLiteParameter Nodes_TxAssocUID3 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@TxAssocUID3", DbType.Int64, true);
                                SQLiteParameter Nodes_RxAssocUID3 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@RxAssocUID3", DbType.Int64, true);
                                SQLiteParameter Nodes_NodeID4 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@NodeID4", DbType.Int64, true);
                                SQLiteParameter Nodes_NodeID4Type = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@NodeID4Type", DbType.Int64, true);
                                SQLiteParameter Nodes_TAT4 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@TAT4", DbType.Int64, true);
                                SQLiteParameter Nodes_TxAssocUID4 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@TxAssocUID4", DbType.Int64, true);
                                SQLiteParameter Nodes_RxAssocUID4 = this.CreateSQLiteParamWithValues(NodesInsertSQLiteCmd, "@RxAssocUID4", DbType.Int64, true);

                                // There are four fixed node slots. Each slot holds ID, ID type,
                                // turnaround time and the two association UIDs.
                                NodesInsertSQLiteCmd.CommandText = "INSERT INTO Nodes (ObsUID, TimeStamp, NodeID1, NodeID1Type, TAT1, TxAssocUID1, RxAssocUID1, NodeID2, NodeID2Type, TAT2, TxAssocUID2, RxAssocUID2, NodeID3, NodeID3Type, TAT3, TxAssocUID3, RxAssocUID3, NodeID4, NodeID4Type, TAT4, TxAssocUID4, RxAssocUID4) VALUES (@ObsUID, @TimeStamp, @NodeID1, @NodeID1Type, @TAT1, @TxAssocUID1, @RxAssocUID1, @NodeID2, @NodeID2Type, @TAT2, @TxAssocUID2, @RxAssocUID2, @NodeID3, @NodeID3Type, @TAT3, @TxAssocUID3, @RxAssocUID3, @NodeID4, @NodeID4Type, @TAT4, @TxAssocUID4, @RxAssocUID4);";
                                NodesInsertSQLiteCmd.Transaction = SQLiteTrans;
                                // The order of these Add calls matters: the node loop finds a
                                // node's five parameters by position, at 2 + 5 × node index, after
                                // @ObsUID and @TimeStamp. Reordering or inserting a parameter
                                // shifts every slot, and the name checks in the loop would then
                                // write -1 or skip the value.
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_ObsUID);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_TimeStamp);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_NodeID1);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_NodeID1Type);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_TAT1);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_TxAssocUID1);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_RxAssocUID1);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_NodeID2);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_NodeID2Type);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_TAT2);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_TxAssocUID2);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_RxAssocUID2);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_NodeID3);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_NodeID3Type);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_TAT3);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_TxAssocUID3);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_RxAssocUID3);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_NodeID4);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_NodeID4Type);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_TAT4);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_TxAssocUID4);
                                NodesInsertSQLiteCmd.Parameters.Add(Nodes_RxAssocUID4);

                                // USBLVectorObs insert

                                using (SQLiteCommand USBLVectorObsInsertSQLiteCmd = new SQLiteCommand(this.SQLiteCon))
                                {
                                    // The USBLVectorObs row holds the direction vector. Its
                                    // per-axis validity columns are written as false in the loop,
                                    // and the combined Valid column carries the flag.
                                    SQLiteParameter USBLVectorObs_ObsUID = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@ObsUID", DbType.Int64);
                                    SQLiteParameter USBLVectorObs_SourceUID = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@SourceUID", DbType.Int64);
                                    SQLiteParameter USBLVectorObs_SourceUIDType = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@SourceUIDType", DbType.Int64);
                                    SQLiteParameter USBLVectorObs_ParentUID = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@ParentUID", DbType.Int64);
                                    SQLiteParameter USBLVectorObs_ParentUIDType = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@ParentUIDType", DbType.Int64);
                                    SQLiteParameter USBLVectorObs_AssocUID = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@AssocUID", DbType.Int64);
                                    SQLiteParameter USBLVectorObs_TimeStamp = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@TimeStamp", DbType.DateTime2);
                                    SQLiteParameter USBLVectorObs_TimeStampNanoSeconds = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@TimeStampNanoSeconds", DbType.Int64);
                                    SQLiteParameter USBLVectorObs_PtpTimeStampNanoSeconds = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@PtpTimeStampNanoSeconds", DbType.Int64);
                                    SQLiteParameter USBLVectorObs_FixNumber = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@FixNumber", DbType.UInt32);
                                    SQLiteParameter USBLVectorObs_Kx = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@Kx", DbType.Double);
                                    SQLiteParameter USBLVectorObs_Ky = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@Ky", DbType.Double);
                                    SQLiteParameter USBLVectorObs_Kz = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@Kz", DbType.Double);
                                    SQLiteParameter USBLVectorObs_KxValid = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@KxValid", DbType.Boolean);
                                    SQLiteParameter USBLVectorObs_KyValid = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@KyValid", DbType.Boolean);
                                    SQLiteParameter USBLVectorObs_KzValid = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@KzValid", DbType.Boolean);
                                    SQLiteParameter USBLVectorObs_Valid = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@Valid", DbType.Boolean);
                                    SQLiteParameter USBLVectorObs_FrequencyHz = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@FrequencyHz", DbType.Double);
                                    SQLiteParameter USBLVectorObs_QBSum = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@QBSum", DbType.Double);
                                    SQLiteParameter USBLVectorObs_GoodSamples = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@GoodSamples", DbType.Int32);
                                    SQLiteParameter USBLVectorObs_DirectionSD = this.CreateSQLiteParamWithValues(USBLVectorObsInsertSQLiteCmd, "@DirectionSD", DbType.Double);

                                    // Column Kx holds the in-memory Jx component, and likewise Ky
                                    // and Kz. The readers map the columns back the same way.
                                    USBLVectorObsInsertSQLiteCmd.CommandText =
                                        "INSERT INTO USBLVectorObs (ObsUID, SourceUID, SourceUIDType, ParentUID,"
                                        + " ParentUIDType, AssocUID, TimeStamp, TimeStampNanoSeconds,"
                                        + " PtpTimeStampNanoSeconds, FixNumber, Kx, Ky, Kz, KxValid, KyValid,"
                                        + " KzValid, Valid, FrequencyHz, QBSum, GoodSamples, DirectionSD )"
                                        + " VALUES (@ObsUID, @SourceUID, @SourceUIDType, @ParentUID, @ParentUIDType,"
                                        + " @AssocUID, @TimeStamp, @TimeStampNanoSeconds, @PtpTimeStampNanoSeconds,"
                                        + " @FixNumber, @Kx, @Ky, @Kz, @KxValid, @KyValid, @KzValid, @Valid,"
                                        + " @FrequencyHz, @QBSum, @GoodSamples, @DirectionSD);";
                                    USBLVectorObsInsertSQLiteCmd.Transaction = SQLiteTrans;
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_ObsUID);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_SourceUID);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_SourceUIDType);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_ParentUID);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_ParentUIDType);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_AssocUID);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_TimeStamp);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_TimeStampNanoSeconds);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_PtpTimeStampNanoSeconds);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_FixNumber);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_Kx);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_Ky);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_Kz);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_KxValid);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_KyValid);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_KzValid);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_Valid);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_FrequencyHz);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_QBSum);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_GoodSamples);
                                    USBLVectorObsInsertSQLiteCmd.Parameters.Add(USBLVectorObs_DirectionSD);

                                    // BeaconVectorObs insert

                                    using (SQLiteCommand BeaconVectorObsInsertSQLiteCmd = new SQLiteCommand(this.SQLiteCon))
                                    {
                                        // The beacon vector command is set up for every bucket but
                                        // executed only for items that have a BeaconVectorObs.
                                        SQLiteParameter BeaconVectorObs_ObsUID = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@ObsUID", DbType.Int64);
                                        SQLiteParameter BeaconVectorObs_CrossCorrelation = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoCrossCorrelation", DbType.Int32);
                                        SQLiteParameter BeaconVectorObs_DecibelVoltage = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoDecibelVoltage", DbType.Int32);
                                        SQLiteParameter BeaconVectorObs_SignalNoiseRatio = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoSignalNoiseRatio", DbType.Double);
                                        SQLiteParameter BeaconVectorObs_InterferenceLevel = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoInterferenceLevel", DbType.Int32);
                                        SQLiteParameter BeaconVectorObs_Jx = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoKx", DbType.Double);
                                        SQLiteParameter BeaconVectorObs_Jy = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoKy", DbType.Double);
                                        SQLiteParameter BeaconVectorObs_Jz = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoKz", DbType.Double);
                                        SQLiteParameter BeaconVectorObs_JxValid = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoKxValid", DbType.Boolean);
                                        SQLiteParameter BeaconVectorObs_JyValid = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoKyValid", DbType.Boolean);
                                        SQLiteParameter BeaconVectorObs_JzValid = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoKzValid", DbType.Boolean);
                                        SQLiteParameter BeaconVectorObs_JxJyValid = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoValid", DbType.Boolean);
                                        SQLiteParameter BeaconVectorObs_FrequencyHz = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoFrequencyHz", DbType.Double);
                                        SQLiteParameter BeaconVectorObs_QJSum = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoQBSum", DbType.Double);
                                        SQLiteParameter BeaconVectorObs_GoodSamples = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoGoodSamples", DbType.Int16);
                                        SQLiteParameter BeaconVectorObs_DirectionSD = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoDirectionSD", DbType.Double);
                                        SQLiteParameter BeaconVectorObs_SoundVelocity = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoSoundVelocity", DbType.Double);
                                        SQLiteParameter BeaconVectorObs_Calibrated = this.CreateSQLiteParamWithValues(BeaconVectorObsInsertSQLiteCmd, "@BvoCalibrated", DbType.Boolean);

                                        BeaconVectorObsInsertSQLiteCmd.CommandText =
                                            "INSERT INTO BeaconVectorObs (ObsUID, BvoCrossCorrelation, BvoDecibelVoltage, BvoSignalNoiseRatio, BvoInterferenceLevel, BvoKx, BvoKy, BvoKz, BvoKxValid, BvoKyValid, BvoKzValid, BvoValid, BvoFrequencyHz, BvoQBSum, BvoGoodSamples, BvoDirectionSD, BvoSoundVelocity, BvoCalibrated) " +
                                            "VALUES (@ObsUID, @BvoCrossCorrelation, @BvoDecibelVoltage, @BvoSignalNoiseRatio, @BvoInterferenceLevel, @BvoKx, @BvoKy, @BvoKz, @BvoKxValid, @BvoKyValid, @BvoKzValid, @BvoValid, @BvoFrequencyHz, @BvoQBSum, @BvoGoodSamples, @BvoDirectionSD, @BvoSoundVelocity, @BvoCalibrated);";
                                        BeaconVectorObsInsertSQLiteCmd.Transaction = SQLiteTrans;
                                        // Parameters are added in the order of the columns they
                                        // fill.
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_ObsUID);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_CrossCorrelation);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_DecibelVoltage);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_SignalNoiseRatio);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_InterferenceLevel);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_Jx);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_Jy);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_Jz);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_JxValid);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_JyValid);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_JzValid);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_JxJyValid);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_FrequencyHz);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_QJSum);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_GoodSamples);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_DirectionSD);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_SoundVelocity);
                                        BeaconVectorObsInsertSQLiteCmd.Parameters.Add(BeaconVectorObs_Calibrated);

                                        // Array of obs readings to be inserted raw.

                                        foreach (USBLRangeObsExternalAttitude usblRangeObsExternalAttitude in bucket.DataBuffer)
                                        {
                                            // USBLRangeObsExternalAttitude data

                                            USBLRangeObsExternalAttitude_ObsUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.ObsUID);
                                            // ObsUID and SourceUID go through the NoNulls helpers,
                                            // and ParentUID and AssocUID through the AllowingNulls
                                            // helpers. The same pairing is repeated for every
                                            // table so that the shared columns agree across rows.
                                            USBLRangeObsExternalAttitude_SourceUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.SourceUID);
                                            USBLRangeObsExternalAttitude_SourceUIDType.Value = this.ExtractUIDTypeNoNulls(usblRangeObsExternalAttitude.SourceUID);
                                            USBLRangeObsExternalAttitude_ParentUID.Value = this.ExtractUIDValueAllowingNulls(usblRangeObsExternalAttitude.ParentUID);
                                            USBLRangeObsExternalAttitude_ParentUIDType.Value = this.ExtractUIDTypeAllowingNulls(usblRangeObsExternalAttitude.ParentUID);
                                            USBLRangeObsExternalAttitude_AssocUID.Value = this.ExtractUIDValueAllowingNulls(usblRangeObsExternalAttitude.AssocUID);
                                            // The timestamp's Ticks value is written to the
                                            // TimeStampNanoSeconds column. The same value goes to
                                            // every table that has this column.
                                            USBLRangeObsExternalAttitude_TimeStampNanoSeconds.Value = usblRangeObsExternalAttitude.TimeStamp.Ticks;
                                            USBLRangeObsExternalAttitude_FixNumber.Value = usblRangeObsExternalAttitude.FixNumber;
                                            // The attitude type is written as its enum value. The
                                            // readers map the value 255 back to AttitudeType.Unknown.
                                            USBLRangeObsExternalAttitude_AttitudeType.Value = usblRangeObsExternalAttitude.AttitudeType;
                                            USBLRangeObsExternalAttitude_INSTime.Value = usblRangeObsExternalAttitude.INSTime;
                                            // AttitudeSrcUID is read directly, so a record without
                                            // an attitude source throws here. The exception aborts
                                            // the whole bucket through the rethrow below.
                                            USBLRangeObsExternalAttitude_AttitudeSrcUID.Value = usblRangeObsExternalAttitude.AttitudeSrcUID.Value;
                                            // The type is stored as GetStaticHashCode, and the
                                            // readers pass it back to GenerateUIDFromHashCode
                                            // together with the value, so these two lines must
                                            // stay paired.
                                            USBLRangeObsExternalAttitude_AttitudeSrcUIDType.Value = ((BaseUID)usblRangeObsExternalAttitude.AttitudeSrcUID).GetStaticHashCode();

                                            //***********************************

                                            USBLRangeObs_ObsUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.ObsUID);
                                            // The USBLRangeObs row gets the same identity columns
                                            // as the first table, so the joins on ObsUID line up.
                                            USBLRangeObs_SourceUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.SourceUID);
                                            USBLRangeObs_SourceUIDType.Value = this.ExtractUIDTypeNoNulls(usblRangeObsExternalAttitude.SourceUID);
                                            USBLRangeObs_ParentUID.Value = this.ExtractUIDValueAllowingNulls(usblRangeObsExternalAttitude.ParentUID);
                                            USBLRangeObs_ParentUIDType.Value = this.ExtractUIDTypeAllowingNulls(usblRangeObsExternalAttitude.ParentUID);
                                            USBLRangeObs_AssocUID.Value = this.ExtractUIDValueAllowingNulls(usblRangeObsExternalAttitude.AssocUID);
                                            USBLRangeObs_TimeStampNanoSeconds.Value = usblRangeObsExternalAttitude.TimeStamp.Ticks;
                                            USBLRangeObs_FixNumber.Value = usblRangeObsExternalAttitude.FixNumber;
                                            // Internal roll and pitch are written as they are,
                                            // without going through ExtractDoubleNoNulls, so they
                                            // are not reported to the bounds check.
                                            USBLRangeObs_InternalRoll.Value = usblRangeObsExternalAttitude.InternalRoll;
                                            USBLRangeObs_InternalPitch.Value = usblRangeObsExternalAttitude.InternalPitch;
                                            USBLRangeObs_EventID.Value = usblRangeObsExternalAttitude.EventID;

                                            //***********************************

                                            RangeObs_ObsUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.ObsUID);
                                            // The RangeObs identity columns repeat the values
                                            // written for the first two tables.
                                            RangeObs_SourceUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.SourceUID);
                                            RangeObs_SourceUIDType.Value = this.ExtractUIDTypeNoNulls(usblRangeObsExternalAttitude.SourceUID);
                                            RangeObs_ParentUID.Value = this.ExtractUIDValueAllowingNulls(usblRangeObsExternalAttitude.ParentUID);
                                            RangeObs_ParentUIDType.Value = this.ExtractUIDTypeAllowingNulls(usblRangeObsExternalAttitude.ParentUID);
                                            RangeObs_AssocUID.Value = this.ExtractUIDValueAllowingNulls(usblRangeObsExternalAttitude.AssocUID);
                                            RangeObs_TimeStampNanoSeconds.Value = usblRangeObsExternalAttitude.TimeStamp.Ticks;
                                            RangeObs_FixNumber.Value = usblRangeObsExternalAttitude.FixNumber;
                                            // Stored as ticks. The readers rebuild the TimeSpan
                                            // with new TimeSpan(ticks), so the value round-trips
                                            // exactly.
                                            RangeObs_TravelTime.Value = usblRangeObsExternalAttitude.TravelTime.Ticks;
                                            RangeObs_TravelTimeValid.Value = usblRangeObsExternalAttitude.TravelTimeValid;
                                            // Signal level, signal-to-noise and Doppler pass
                                            // through ExtractDoubleNoNulls with their names, which
                                            // are added to lstBadValueNames for the bounds alarm.
                                            RangeObs_SignalLevel.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.SignalLevel, "SignalLevel", lstBadValueNames);
                                            RangeObs_SignalNoiseRatio.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.SignalNoiseRatio, "SignalNoiseRatio", lstBadValueNames);
                                            RangeObs_Doppler.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.Doppler, "Doppler", lstBadValueNames);
                                            RangeObs_PulseLength.Value = usblRangeObsExternalAttitude.PulseLength;
                                            RangeObs_RangeSD.Value = usblRangeObsExternalAttitude.RangeSD;
                                            // The diagnostics are written to CrossCorrelation,
                                            // DecibelVoltage and InterferenceLevel. The readers
                                            // read those columns into the RangeObs properties of
                                            // the same meaning.
                                            RangeObs_CrossCorrelation.Value = usblRangeObsExternalAttitude.Diagnostics.CrossCorrelationValue;
                                            RangeObs_DecibelVoltage.Value = usblRangeObsExternalAttitude.Diagnostics.AmplitudeValue;
                                            RangeObs_InterferenceLevel.Value = usblRangeObsExternalAttitude.Diagnostics.InterferenceLevelValue;
                                            // A zero value here reads back as no transmission
                                            // time.
                                            RangeObs_TimeOfTransmission.Value = usblRangeObsExternalAttitude.TimeOfTransmission.Ticks;

                                            //***********************************

                                            Nodes_ObsUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.ObsUID);
                                            ResetNodeParameters(NodesInsertSQLiteCmd);

                                            // nodeIndex is zero-based and drives the parameter
                                            // positions. nodeNumber is one-based and builds the
                                            // expected parameter names, so node 1 uses @NodeID1.
                                            int nodeIndex = 0, nodeNumber = 1;

                                            // The parameter layout has room for four nodes, index
                                            // 0 to 3. A Nodes list longer than four is expected
                                            // not to reach this loop.
                                            while (nodeIndex < usblRangeObsExternalAttitude.Nodes.Count)
                                            {
                                                // Each node occupies five consecutive parameters, following @ObsUID and @TimeStamp.
                                                int parameterIndex = 2 + 5 * nodeIndex;

                                                // Example: nodeIndex 2 gives parameterIndex 12,
                                                // which holds @NodeID3. Positions 13 to 16 hold
                                                // @NodeID3Type, @TAT3, @TxAssocUID3 and
                                                // @RxAssocUID3.
                                                INode node = usblRangeObsExternalAttitude.Nodes[nodeIndex];

                                                // A null entry is skipped but still uses up a slot
                                                // number, so the next node keeps its own position.
                                                if (node != null)
                                                {
                                                    SQLiteParameter NodeID = NodesInsertSQLiteCmd.Parameters[parameterIndex];
                                                    SQLiteParameter NodeIDType = NodesInsertSQLiteCmd.Parameters[parameterIndex + 1];
                                                    SQLiteParameter TAT = NodesInsertSQLiteCmd.Parameters[parameterIndex + 2];
                                                    SQLiteParameter TxAssocUID = NodesInsertSQLiteCmd.Parameters[parameterIndex + 3];
                                                    SQLiteParameter RxAssocUID = NodesInsertSQLiteCmd.Parameters[parameterIndex + 4];

                                                    string tempStr = string.Format("@NodeID{0}", nodeNumber.ToString());
                                                    // The name check confirms that the positional lookup
                                                    // found the expected parameter. If the name differs,
                                                    // -1 is written into whatever parameter sits at that
                                                    // position.
                                                    if (NodeID != null && string.Compare(tempStr, NodeID.ParameterName, StringComparison.Ordinal) == 0)
                                                    {
                                                        // The node ID is written as the raw value of its
                                                        // BaseUID. The type is written separately just
                                                        // below.
                                                        NodeID.Value = ((BaseUID)node.NodeID).Value;
                                                    }
                                                    else
                                                    {
                                                        NodeID.Value = -1;
                                                    }

                                                    tempStr = string.Format("@NodeID{0}Type", nodeNumber.ToString());
                                                    if (NodeIDType != null && string.Compare(tempStr, NodeIDType.ParameterName, StringComparison.Ordinal) == 0)
                                                    {
                                                        // The ID type is stored as GetStaticHashCode, the
                                                        // same type encoding used for the attitude source.
                                                        NodeIDType.Value = ((BaseUID)node.NodeID).GetStaticHashCode();
                                                    }
                                                    else
                                                    {
                                                        NodeIDType.Value = -1;
                                                    }

                                                    tempStr = string.Format("@TAT{0}", nodeNumber.ToString());
                                                    if (TAT != null && string.Compare(tempStr, TAT.ParameterName, StringComparison.Ordinal) == 0)
                                                    {
                                                        // The turnaround time is written as ticks. There is
                                                        // no else branch, so if the name check fails this
                                                        // parameter keeps its previous value.
                                                        TAT.Value = node.TurnAroundTime.Ticks;
                                                    }


                                                    tempStr = string.Format("@TxAssocUID{0}", nodeNumber.ToString());
                                                    // The transmit association is written only when the
                                                    // parameter name matches and the UID is not null.
                                                    if (TxAssocUID != null && string.Compare(tempStr, TxAssocUID.ParameterName, StringComparison.Ordinal) == 0 && (BaseUID)node.TxAssocID != null)
                                                    {
                                                        TxAssocUID.Value = ((BaseUID)node.TxAssocID).Value;
                                                    }

                                                    tempStr = string.Format("@RxAssocUID{0}", nodeNumber.ToString());
                                                    // The receive association follows the same rule as
                                                    // the transmit association.
                                                    if (RxAssocUID != null && string.Compare(tempStr, RxAssocUID.ParameterName, StringComparison.Ordinal) == 0 && (BaseUID)node.RxAssocID != null)
                                                    {
                                                        RxAssocUID.Value = ((BaseUID)node.RxAssocID).Value;
                                                    }
                                                }

                                                // Both counters advance together, so the parameter
                                                // position and the expected name always refer to the
                                                // same slot.
                                                nodeIndex++;
                                                nodeNumber++;
                                            }

                                            // Prepare to insert into USBLVectorObs table

                                            USBLVectorObs_ObsUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.ObsUID);
                                            // The USBLVectorObs identity columns repeat the same
                                            // values, so all rows share one key and one set of
                                            // identity values.
                                            USBLVectorObs_SourceUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.SourceUID);
                                            USBLVectorObs_SourceUIDType.Value = this.ExtractUIDTypeNoNulls(usblRangeObsExternalAttitude.SourceUID);
                                            USBLVectorObs_ParentUID.Value = this.ExtractUIDValueAllowingNulls(usblRangeObsExternalAttitude.ParentUID);
                                            USBLVectorObs_ParentUIDType.Value = this.ExtractUIDTypeAllowingNulls(usblRangeObsExternalAttitude.ParentUID);
                                            USBLVectorObs_AssocUID.Value = this.ExtractUIDValueAllowingNulls(usblRangeObsExternalAttitude.AssocUID);
                                            USBLVectorObs_TimeStampNanoSeconds.Value = usblRangeObsExternalAttitude.TimeStamp.Ticks;
                                            USBLVectorObs_FixNumber.Value = usblRangeObsExternalAttitude.FixNumber;
                                            // Each component is written to its K column but
                                            // reported to the bounds check under its J name, for
                                            // example Jx.
                                            USBLVectorObs_Kx.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.Jx, "Jx", lstBadValueNames);
                                            USBLVectorObs_Ky.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.Jy, "Jy", lstBadValueNames);
                                            USBLVectorObs_Kz.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.Jz, "Jz", lstBadValueNames);
                                            // The per-axis flags are always written as false. Only
                                            // the combined Valid column carries JxJyValid, and the
                                            // readers pass that one flag to all three axes.
                                            USBLVectorObs_KxValid.Value = false;
                                            USBLVectorObs_KyValid.Value = false;
                                            USBLVectorObs_KzValid.Value = false;
                                            USBLVectorObs_Valid.Value = usblRangeObsExternalAttitude.JxJyValid;
                                            USBLVectorObs_FrequencyHz.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.FrequencyHz, "FrequencyHz", lstBadValueNames);
                                            // QJSum is written to the QBSum column. The readers
                                            // read QBSum back into the vector's sum value.
                                            USBLVectorObs_QBSum.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.QJSum, "QBSum", lstBadValueNames);
                                            USBLVectorObs_GoodSamples.Value = usblRangeObsExternalAttitude.GoodSamples;
                                            USBLVectorObs_DirectionSD.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.DirectionSD, "DirectionSD", lstBadValueNames);

                                            //***********************************

                                            if (usblRangeObsExternalAttitude.BeaconVectorObs != null)
                                            {
                                                // The beacon parameters are filled only when a
                                                // beacon vector exists. The beacon insert further
                                                // down uses the same test, so these values are never
                                                // executed for an item without one.
                                                BeaconVectorObs_ObsUID.Value = this.ExtractUIDValueNoNulls(usblRangeObsExternalAttitude.ObsUID);
                                                BeaconVectorObs_CrossCorrelation.Value = usblRangeObsExternalAttitude.BeaconVectorObs.Diagnostics.CrossCorrelationValue;
                                                BeaconVectorObs_DecibelVoltage.Value = usblRangeObsExternalAttitude.BeaconVectorObs.Diagnostics.AmplitudeValue;
                                                BeaconVectorObs_SignalNoiseRatio.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.BeaconVectorObs.Diagnostics.SignalToNoiseValue, "BeaconVectorObs.SignalToNoiseValue", lstBadValueNames);
                                                BeaconVectorObs_InterferenceLevel.Value = usblRangeObsExternalAttitude.BeaconVectorObs.Diagnostics.InterferenceLevelValue;

                                                BeaconVectorObs_Jx.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.BeaconVectorObs.Vector.Jx, "BeaconVectorObs.Jx", lstBadValueNames);
                                                BeaconVectorObs_Jy.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.BeaconVectorObs.Vector.Jy, "BeaconVectorObs.Jy", lstBadValueNames);
                                                BeaconVectorObs_Jz.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.BeaconVectorObs.Vector.Jz, "BeaconVectorObs.Jz", lstBadValueNames);
                                                // Each per-axis flag is copied only when ValidArray
                                                // has that index. This keeps a shorter array from
                                                // throwing.
                                                if (usblRangeObsExternalAttitude.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 1)
                                                {
                                                    BeaconVectorObs_JxValid.Value = usblRangeObsExternalAttitude.BeaconVectorObs.Vector.JxJyJz.ValidArray[0];
                                                }
                                                if (usblRangeObsExternalAttitude.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 2)
                                                {
                                                    BeaconVectorObs_JyValid.Value = usblRangeObsExternalAttitude.BeaconVectorObs.Vector.JxJyJz.ValidArray[1];
                                                }
                                                if (usblRangeObsExternalAttitude.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 3)
                                                {
                                                    BeaconVectorObs_JzValid.Value = usblRangeObsExternalAttitude.BeaconVectorObs.Vector.JxJyJz.ValidArray[2];
                                                }
                                                // The combined beacon flag is written separately
                                                // from the per-axis flags, matching how the readers
                                                // rebuild them.
                                                BeaconVectorObs_JxJyValid.Value = usblRangeObsExternalAttitude.BeaconVectorObs.Vector.JxJyValid;
                                                BeaconVectorObs_FrequencyHz.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.BeaconVectorObs.Vector.FrequencyHz, "BeaconVectorObs.FrequencyHz", lstBadValueNames);
                                                BeaconVectorObs_QJSum.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.BeaconVectorObs.Vector.QJSum, "BeaconVectorObs.QBSum", lstBadValueNames);
                                                BeaconVectorObs_GoodSamples.Value = usblRangeObsExternalAttitude.BeaconVectorObs.Vector.GoodSamples;
                                                BeaconVectorObs_DirectionSD.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.BeaconVectorObs.Vector.DirectionSD, "BeaconVectorObs.DirectionSD", lstBadValueNames);
                                                // Sound velocity passes through the same NoNulls
                                                // check as the other beacon doubles, under its
                                                // dotted name.
                                                BeaconVectorObs_SoundVelocity.Value = this.ExtractDoubleNoNulls(usblRangeObsExternalAttitude.BeaconVectorObs.SoundVelocity, "BeaconVectorObs.SoundVelocity", lstBadValueNames);
                                                // Calibrated is a plain bool and is written without
                                                // any check.
                                                BeaconVectorObs_Calibrated.Value = usblRangeObsExternalAttitude.BeaconVectorObs.Calibrated;
                                            }

                                            //***********************************

                                            // Execute row insert (for each table).

                                            USBLRangeObsExternalAttitudeInsertSQLiteCmd.ExecuteNonQuery();
                                            // For each item, the five inserts run in this order,
                                            // followed by the beacon insert when there is one. An
                                            // exception in any of them stops the loop. Rows
                                            // already executed remain inside SQLiteTrans for its
                                            // owner to commit or roll back.
                                            USBLRangeObsInsertSQLiteCmd.ExecuteNonQuery();
                                            RangeObsInsertSQLiteCmd.ExecuteNonQuery();
                                            NodesInsertSQLiteCmd.ExecuteNonQuery();
                                            USBLVectorObsInsertSQLiteCmd.ExecuteNonQuery();
                                            if (usblRangeObsExternalAttitude.BeaconVectorObs != null)
                                            {
                                                // An item without a beacon vector gets no
                                                // BeaconVectorObs row. The readers' outer join then
                                                // returns NaN defaults, so the beacon vector reads
                                                // back as absent.
                                                BeaconVectorObsInsertSQLiteCmd.ExecuteNonQuery();
                                            }

                                        } // foreach (USBLRangeObsExternalAttitude usblRangeObsExternalAttitude in bucket.DataBuffer)

                                        // Reached only after every item in the bucket has been
                                        // inserted. An empty bucket also reaches this line and
                                        // reports success.
                                        bSuccess = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs once per bucket, after all commands are disposed, with every name collected
                // across all items. It also runs when the list is empty.
                CheckWhetherToRaiseCheckBoundsAlarm(bucket, lstBadValueNames);
            }
            catch (Exception ex)
            {
                bSuccess = false;
                // The exception text goes to Trace before the rethrow, so a failed bulk insert
                // leaves a trace even if the caller swallows the exception.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                // Rethrown to the caller, who owns the transaction and decides whether to roll
                // back.
                throw ex;
            }

            // True when every item was written and no exception occurred.
            return bSuccess;
        }


        /// <summary>
        /// Follows the SQL Server reader step by step, but against SQLite. It opens a read-only
        /// connection through GetConnection, uses the SQLite extract helpers, and sets no command
        /// timeout. Internal roll and pitch default to 0.0 here. The buffering, flushing and
        /// counting rules are the same: the return value counts only records added by this call.
        /// </summary>
        private int ReadSQLiteData(
            string sSQL,
            eDataRetrievalMethod RetMethod,
            int nBufferSize,
            bool bLastRepository,
            bool bReducedSet,
            ref List<ILoggerDataItem> RetrievedData)
        {
            int iRetrievedDataCount = 0;
            // Baseline of items already in the caller's list, used exactly as in the SQL Server
            // reader.
            int iStartDataCount = 0;

            if (RetrievedData != null)
            {
                iStartDataCount = RetrievedData.Count;
            }

            try
            {
                // The read-only connection is stored both in the using variable and in the
                // inherited SQLiteCon field. Any connection this instance held for snapshot
                // writing is replaced, and the new one is disposed at the end of the block.
                using (SQLiteConnection conn = SQLiteCon = GetConnection(Repository, true, SQLiteDatabaseOptions.fReadOnly))
                {
                    // The command is created from the connection, so it is already bound to it and
                    // needs no Connection assignment.
                    SQLiteCmd = SQLiteCon.CreateCommand();
                    if (SQLiteCon != null && SQLiteCmd != null)
                    {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;

                        // Every batch from this read is tagged with the same single type,
                        // AttitudeObsExternal, as in the SQL Server reader.
                        List<DataItemType> receivedDataTypes = new List<DataItemType>();
                        receivedDataTypes.Add(DataItemType.USBLRangeObsExternalAttitude);

                        // A statement that fails to prepare or execute throws here, and the outer
                        // catch logs it.
                        SQLiteReader = SQLiteCmd.ExecuteReader();

                        // When no rows come back, RetrievedData is left untouched, and only the
                        // completion fire can still run.
                        if (SQLiteReader.HasRows)
                        {
                            // The retrieved data list will be somewhere to write the data we read.

                            if (RetrievedData == null)
                                RetrievedData = new List<ILoggerDataItem>();

                            // Set up a dictionary for the data column info (for checking existence fast later on).

                            Dictionary<string, string> dictRetrievedDataColumnInfo = GetRetrievedSQLiteDataColumnInfo();

                            // One DataItem is reused for every row, as in the SQL Server reader.
                            DataItem objDataItem = new DataItem();

                            // The shared-column extractor sets RecTimeStamp to each row's record
                            // time, which is stored with its record below.
                            CommonTime RecTimeStamp = CommonTime.MinValue;

                            while (SQLiteReader.Read())
                            {
                                // This call runs outside the per-row try block, so a failure here
                                // ends the whole read, not just one row.
                                ExtractSQLiteRecordsDataItem(objDataItem, bReducedSet, dictRetrievedDataColumnInfo, out RecTimeStamp, DataItemType.USBLRangeObsExternalAttitude);

                                // Add attitude obs external specifics into a new sequence.

                                try
                                {
                                    // Retrieve the common attitude members and add into the entity.

                                    AttitudeType iAttitudeType = (AttitudeType)ExtractSQLiteRecordsDataValue("AttitudeType", (byte)255, bReducedSet, dictRetrievedDataColumnInfo);
                                    // The default of 255 from a missing column is mapped to
                                    // AttitudeType.Unknown, as in the SQL Server reader.
                                    if ((int)iAttitudeType == 255)
                                    {
                                        iAttitudeType = AttitudeType.Unknown;
                                    }
                                    PhysicalObjectUID AttitudeSrc = null;
                                    // The attitude source is rebuilt only for a full set, or for a
                                    // reduced set that selected AttitudeSrcUID; otherwise it stays
                                    // null.
                                    if (bReducedSet == false || dictRetrievedDataColumnInfo.ContainsKey("AttitudeSrcUID") == true)
                                    {
                                        AttitudeSrc = (PhysicalObjectUID)PhysicalObjectUID.GenerateUIDFromHashCode(
                                            ExtractSQLiteRecordsDataValue("AttitudeSrcUIDType", 0, bReducedSet, dictRetrievedDataColumnInfo),
                                            ExtractSQLiteRecordsDataValue("AttitudeSrcUID", (long)0, bReducedSet, dictRetrievedDataColumnInfo));
                                    }

                                    double InsTime = ExtractSQLiteRecordsDataValue("INSTime", 0.0d, bReducedSet, dictRetrievedDataColumnInfo);

                                    // A missing internal roll or pitch gives 0.0 here, whereas the
                                    // SQL Server reader gives NaN.
                                    double InternalRoll = ExtractSQLiteRecordsDataValue("InternalRoll", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double InternalPitch = ExtractSQLiteRecordsDataValue("InternalPitch", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    int iEventID = ExtractSQLiteRecordsDataValue("EventID", 0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // Retrieve VectorObs info and add into the entity.

                                    double Jx = ExtractSQLiteRecordsDataValue("Kx", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Jy = ExtractSQLiteRecordsDataValue("Ky", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Jz = ExtractSQLiteRecordsDataValue("Kz", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Valid = ExtractSQLiteRecordsDataValue("Valid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    double FrequencyHz = ExtractSQLiteRecordsDataValue("FrequencyHz", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double QBSum = ExtractSQLiteRecordsDataValue("QBSum", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // Read with a byte default and widened to int.
                                    int GoodSamples = ExtractSQLiteRecordsDataValue("GoodSamples", (byte)0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double DirectionSD = ExtractSQLiteRecordsDataValue("DirectionSD", 0.0, bReducedSet, dictRetrievedDataColumnInfo);


                                    // Retrieve RangeObs info and add into the entity.

                                    long TravelTimeTicks = ExtractSQLiteRecordsDataValue("TravelTime", (long)0, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool TravelTimeValid = ExtractSQLiteRecordsDataValue("TravelTimeValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    double SignalLevel = ExtractSQLiteRecordsDataValue("SignalLevel", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double SignalNoiseRatio = ExtractSQLiteRecordsDataValue("SignalNoiseRatio", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Doppler = ExtractSQLiteRecordsDataValue("Doppler", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    long PulseLengthTicks = ExtractSQLiteRecordsDataValue("PulseLength", (long)0, bReducedSet, dictRetrievedDataColumnInfo);
                                    long RangeSDTicks = ExtractSQLiteRecordsDataValue("RangeSD", (long)0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // These diagnostic columns fall back to 0 on schemas that do
                                    // not select them.
                                    int CrossCorrelation = ExtractSQLiteRecordsDataValue("CrossCorrelation", 0, bReducedSet, dictRetrievedDataColumnInfo);
                                    int AmplitudeValue = ExtractSQLiteRecordsDataValue("DecibelVoltage", 0, bReducedSet, dictRetrievedDataColumnInfo);
                                    int InterferenceLevelValue = ExtractSQLiteRecordsDataValue("InterferenceLevel", 0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // The external attitude comes from the PitchRollHeadingObs
                                    // join.
                                    double Pitch = ExtractSQLiteRecordsDataValue("Pitch", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Roll = ExtractSQLiteRecordsDataValue("Roll", 0.0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Heading = ExtractSQLiteRecordsDataValue("Heading", 0.0, bReducedSet, dictRetrievedDataColumnInfo);

                                    // Zero means no transmission time, or a schema that does not
                                    // select the column.
                                    long TxTimeTicks = ExtractSQLiteRecordsDataValue("TimeOfTransmission", 0L, bReducedSet, dictRetrievedDataColumnInfo);

                                    // TimeSpan ticks are 100 nanoseconds each, so a stored value
                                    // of 10,000,000 becomes one second.
                                    TimeSpan TravelTime = new TimeSpan(TravelTimeTicks);
                                    TimeSpan PulseLength = new TimeSpan(PulseLengthTicks);
                                    TimeSpan RangeSD = new TimeSpan(RangeSDTicks);

                                    // Nodes info for RangeObs will go into lists in preparation for construction:
                                    // NodeID1-4, TAT1-4, TxAssocUID1-4, RxAssocUID1-4.

                                    List<DeviceUID> NodeIDs = new List<DeviceUID>()
                                        {ExtractSQLiteNullableDeviceUID("NodeID1", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableDeviceUID("NodeID2", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableDeviceUID("NodeID3", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableDeviceUID("NodeID4", bReducedSet, dictRetrievedDataColumnInfo)};

                                    // The four node slots are read by position, and index k in
                                    // every list belongs to node k+1.
                                    List<TimeSpan> Nodes_TurnaroundTimes = new List<TimeSpan>()
                                        {ExtractSQLiteNullableTimeSpan("TAT1", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableTimeSpan("TAT2", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableTimeSpan("TAT3", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableTimeSpan("TAT4", bReducedSet, dictRetrievedDataColumnInfo)};

                                    // The association UIDs go through the nullable helper because
                                    // they are written only for nodes whose association is not
                                    // null.
                                    List<AssociationUID> Nodes_TxAssocIDs = new List<AssociationUID>()
                                        {ExtractSQLiteNullableAssociationUID("TxAssocUID1", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableAssociationUID("TxAssocUID2", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableAssociationUID("TxAssocUID3", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableAssociationUID("TxAssocUID4", bReducedSet, dictRetrievedDataColumnInfo)};

                                    // The receive associations use the same slot order as the
                                    // transmit associations.
                                    List<AssociationUID> Nodes_RxAssocIDs = new List<AssociationUID>()
                                        {ExtractSQLiteNullableAssociationUID("RxAssocUID1", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableAssociationUID("RxAssocUID2", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableAssociationUID("RxAssocUID3", bReducedSet, dictRetrievedDataColumnInfo),
                                        ExtractSQLiteNullableAssociationUID("RxAssocUID4", bReducedSet, dictRetrievedDataColumnInfo)};

                                    // RangeObs may return BVO data if requested.
                                    RangeObsUID bvoUID = new RangeObsUID(objDataItem.ObsUID.Value);
                                    // One ObsUID value is wrapped as a RangeObsUID, a
                                    // USBLVectorObsUID and a USBLRangeObsUID, so the three objects
                                    // share one key.
                                    USBLVectorObsUID uvobsUID = new USBLVectorObsUID(objDataItem.ObsUID.Value);
                                    USBLRangeObsUID rvobsUID = new USBLRangeObsUID(objDataItem.ObsUID.Value);

                                    int iBeaconVectorObsCrossCorrelation = ExtractSQLiteRecordsDataValue("BvoCrossCorrelation", 0, bReducedSet, dictRetrievedDataColumnInfo);
                                    int iBeaconVectorObsAmplitude = ExtractSQLiteRecordsDataValue("BvoDecibelVoltage", 0, bReducedSet, dictRetrievedDataColumnInfo);
                                    // The NaN default for signal-to-noise is what the presence
                                    // test below depends on.
                                    double dBeaconVectorObsSignalToNoiseRatio = ExtractSQLiteRecordsDataValue("BvoSignalNoiseRatio", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    int iBeaconVectorObsInterferenceLevel = ExtractSQLiteRecordsDataValue("BvoInterferenceLevel", 0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_Jx = ExtractSQLiteRecordsDataValue("BvoKx", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_Jy = ExtractSQLiteRecordsDataValue("BvoKy", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_Jz = ExtractSQLiteRecordsDataValue("BvoKz", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Bvo_JKxValid = ExtractSQLiteRecordsDataValue("BvoKxValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Bvo_JKyValid = ExtractSQLiteRecordsDataValue("BvoKyValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Bvo_JKzValid = ExtractSQLiteRecordsDataValue("BvoKzValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Bvo_JxJyValid = ExtractSQLiteRecordsDataValue("BvoValid", false, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_FrequencyHz = ExtractSQLiteRecordsDataValue("BvoFrequencyHz", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_QJSum = ExtractSQLiteRecordsDataValue("BvoQBSum", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    int Bvo_GoodSamples = ExtractSQLiteRecordsDataValue("BvoGoodSamples", (byte)0, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_DirectionSD = ExtractSQLiteRecordsDataValue("BvoDirectionSD", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    double Bvo_SoundVelocity = ExtractSQLiteRecordsDataValue("BvoSoundVelocity", double.NaN, bReducedSet, dictRetrievedDataColumnInfo);
                                    bool Bvo_Calibrated = ExtractSQLiteRecordsDataValue("BvoCalibrated", false, bReducedSet, dictRetrievedDataColumnInfo);

                                    BeaconVectorObs bvo = null;
                                    // A beacon vector is built only when BvoSignalNoiseRatio came
                                    // back as a number, not the NaN default.
                                    if (!double.IsNaN(dBeaconVectorObsSignalToNoiseRatio))
                                    {
                                        bvo = new BeaconVectorObs
                                        {
                                            Diagnostics =
                                            {
                                                CrossCorrelationValue = iBeaconVectorObsCrossCorrelation,
                                                SignalToNoiseValue = dBeaconVectorObsSignalToNoiseRatio,
                                                AmplitudeValue = iBeaconVectorObsAmplitude,
                                                InterferenceLevelValue = iBeaconVectorObsInterferenceLevel
                                            },
                                            Vector =
                                            {
                                                TimeStamp = objDataItem.TimeStamp,
                                                Jx = Bvo_Jx,
                                                Jy = Bvo_Jy,
                                                Jz = Bvo_Jz
                                            }
                                        };
                                        // Indexes 0 to 2 are written directly. If the array is
                                        // shorter, the row handler logs the error and drops the
                                        // row.
                                        bvo.Vector.JxJyJz.ValidArray[0] = Bvo_JKxValid;
                                        bvo.Vector.JxJyJz.ValidArray[1] = Bvo_JKyValid;
                                        bvo.Vector.JxJyJz.ValidArray[2] = Bvo_JKzValid;
                                        bvo.Vector.JxJyValid = Bvo_JxJyValid;
                                        bvo.Vector.FrequencyHz = Bvo_FrequencyHz;
                                        bvo.Vector.QJSum = Bvo_QJSum;
                                        bvo.Vector.GoodSamples = Bvo_GoodSamples;
                                        bvo.Vector.DirectionSD = Bvo_DirectionSD;
                                        bvo.SoundVelocity = Bvo_SoundVelocity;
                                        bvo.Calibrated = Bvo_Calibrated;
                                    }

                                    // Get the range obs.

                                    RangeObs robs = new RangeObs(
                                        bvoUID, //rangeObsUID
                                        objDataItem.SourceUID,
                                        objDataItem.ParentUID,
                                        objDataItem.AssocUID,
                                        objDataItem.TimeStamp,
                                        TravelTime,
                                        TravelTimeValid,
                                        SignalLevel,
                                        SignalNoiseRatio,
                                        Doppler,
                                        PulseLength,
                                        RangeSD,
                                        NodeIDs[0],
                                        Nodes_TurnaroundTimes[0],
                                        Nodes_TxAssocIDs[0],
                                        Nodes_RxAssocIDs[0],
                                        NodeIDs[1],
                                        Nodes_TurnaroundTimes[1],
                                        Nodes_TxAssocIDs[1],
                                        Nodes_RxAssocIDs[1],
                                        NodeIDs[2],
                                        Nodes_TurnaroundTimes[2],
                                        Nodes_TxAssocIDs[2],
                                        Nodes_RxAssocIDs[2],
                                        NodeIDs[3],
                                        Nodes_TurnaroundTimes[3],
                                        Nodes_TxAssocIDs[3],
                                        Nodes_RxAssocIDs[3],
                                        iEventID)
                                    {
                                        // FixNumber and the diagnostics are set after the
                                        // constructor, which has no parameters for them.
                                        FixNumber = objDataItem.FixNumber,
                                        CrossCorrelationValue = CrossCorrelation,
                                        AmplitudeValue = AmplitudeValue,
                                        InterferenceLevelValue = InterferenceLevelValue,
                                        BeaconVectorObs = bvo
                                    };

                                    // Zero ticks leaves TimeOfTransmission as RangeObs initialises
                                    // it. Otherwise the ticks use the originator of the record's
                                    // own timestamp.
                                    if (TxTimeTicks != 0)
                                    {
                                        robs.TimeOfTransmission = new InstrumentTime(
                                                                        TxTimeTicks,
                                                                        robs.TimeStamp.Originator);
                                    }

                                    // Create the USBLVectorObs

                                    USBLVectorObs vobs = new USBLVectorObs(
                                        uvobsUID,
                                        objDataItem.SourceUID,
                                        objDataItem.ParentUID,
                                        objDataItem.AssocUID,
                                        objDataItem.TimeStamp,
                                        Jx,
                                        Jy,
                                        Jz,
                                        Valid,
                                        Valid,
                                        Valid,
                                        FrequencyHz,
                                        QBSum,
                                        GoodSamples,
                                        DirectionSD
                                    )
                                    {
                                        FixNumber = objDataItem.FixNumber
                                    };

                                    // The composite combines the range part, the vector part built
                                    // with the Valid flag for all three axes, the attitude source
                                    // and the external pitch, roll and heading. It also receives
                                    // the internal attitude, INS time and attitude type.
                                    USBLRangeObsExternalAttitude extAtt = new USBLRangeObsExternalAttitude(
                                        rvobsUID,
                                        objDataItem.SourceUID,
                                        objDataItem.ParentUID,
                                        objDataItem.AssocUID,
                                        objDataItem.TimeStamp,
                                        robs,
                                        vobs,
                                        AttitudeSrc,
                                        Pitch,
                                        Roll,
                                        Heading,
                                        iEventID,
                                        FrequencyHz)
                                    {
                                        AttitudeType = iAttitudeType,
                                        INSTime = InsTime,
                                        InternalPitch = InternalPitch,
                                        InternalRoll = InternalRoll,
                                        FixNumber = objDataItem.FixNumber
                                    };
                                    // Each record is stored with RecTimeStamp, the row's record time.
                                    RetrievedData.Add(new LoggerDataItem(
                                        extAtt,
                                        RecTimeStamp));

                                }
                                catch (Exception ex)
                                {
                                    // A row-level failure is logged and only that row is dropped.
                                    // The buffer check below still runs.
                                    WindowsEvent.Log(
                                        ex,
                                        "[LOG]:[UROL] Unexpected exception thrown when extracting obs data.",
                                        51618);
                                }

                                // Fire the retrieved data to subscribers if using interim buffering.

                                if (RxDataHandler != null &&
                                    RetMethod == eDataRetrievalMethod.Buffered &&
                                    RetrievedData.Count == nBufferSize)
                                {
                                    // In interim mode the list is fired when it reaches exactly
                                    // nBufferSize, with the completed flag false.
                                    RxDataHandler.Fire(
                                        this,
                                        new ReceivedLoggerDataEventArgs(
                                            RetrievedData,
                                            receivedDataTypes,
                                            false));

                                    // Update the count info and create a new list to store the next
                                    // retrieved logger data.

                                    iRetrievedDataCount += (RetrievedData.Count - iStartDataCount);

                                    // A new list replaces the fired one. Through the ref
                                    // parameter, the caller keeps only the rows read after the
                                    // last flush.
                                    RetrievedData = new List<ILoggerDataItem>();

                                    iStartDataCount = 0;
                                }
                            }
                        }

                        // Close DataReader.
                        SQLiteReader.Close();

                        // Fire retrieved data with a completed flag if requested.

                        if (RxDataHandler != null)
                        {
                            // Only the last repository of a multi-repository read sends the
                            // completion event, with whatever tail remains, which may be null.
                            if (bLastRepository)
                            {
                                RxDataHandler.Fire(
                                    this,
                                    new ReceivedLoggerDataEventArgs(
                                        RetrievedData,
                                        receivedDataTypes,
                                        true));
                            }

                            // Null only when no rows came back and the caller passed null.
                            if (RetrievedData != null)
                            {
                                iRetrievedDataCount += (RetrievedData.Count - iStartDataCount);
                            }
                        }

                    } // if (Connection != null && Command != null))
                }

            }
            // Handle exceptions.

            catch (Exception ex)
            {
                // Logged with the same message and event number as the SQL Server reader's outer
                // handler.
                WindowsEvent.Log(
                    ex,
                    "[LOG]:[UROL] Unexpected exception thrown when reading data.",
                    51619);
            }

            // Counts every record this call added, whether flushed to subscribers or still in
            // RetrievedData.
            return iRetrievedDataCount;
        }

        /// <summary>
        /// Builds the SQLite text as SELECT and the columns, then the FROM joins, WHERE, ORDER BY
        /// and a trailing LIMIT fragment. Unlike the T-SQL builder, there is no SET NOCOUNT ON
        /// prefix, and the timestamp columns are always TimeStampNanoSeconds and
        /// PtpTimeStampNanoSeconds, whatever the schema. The version checks for the optional column
        /// groups use the same thresholds as the T-SQL builder.
        /// </summary>
        private string GenerateSQLiteStatement(
            List<PhysicalObjectUID> Sources,
            List<ReferenceFrameUID> Parents,
            List<AssociationUID> Associations,
            IReadDataLimits DataLimits,
            int CumulativeDataCount)
        {
            // Stays empty if any step throws.
            string strReadSQL = "";

            try
            {
                // Arrange the WHERE clause parts into a list. This will make them easier to combine later.

                List<string> lstWhereStatementList = new List<string>();

                // Retrieve the type of select statement to apply based on the periodic setting.

                string strLIMIT = GetLIMIT(DataLimits);

                // Retrieve the columns that are selected.

                string strReadColumnList = "";

                // A null Fields value selects the full column list; otherwise
                // GetSelectedColumnsSQL decides.
                if (DataLimits.Fields == null)
                {
                    string strFixNumber = "";
                    string strJoinRetrievalFix = "";
                    string strJoinRetrievalBvo = "";
                    string strJoinRetrievalTx = "";
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.17", DataLimits.SchemaVersion) >= 0)
                    {
                        strFixNumber = " a.[FixNumber],";
                    }
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                    {
                        // Starts with a comma because it follows prh.Heading at the end of the
                        // list. It must stay in step with the beacon join below.
                        strJoinRetrievalBvo = ", b.BvoCrossCorrelation, b.BvoDecibelVoltage, b.BvoSignalNoiseRatio, b.BvoInterferenceLevel, b.BvoKx, b.BvoKy, b.BvoKz, " +
                                "b.BvoKxValid, b.BvoKyValid, b.BvoKzValid, b.BvoValid, b.BvoFrequencyHz, b.BvoQBSum, b.BvoGoodSamples, b.BvoDirectionSD, b.BvoSoundVelocity, b.BvoCalibrated ";
                        // The range diagnostics appear and disappear together with the beacon
                        // columns.
                        strJoinRetrievalFix = " r.CrossCorrelation, r.DecibelVoltage, r.InterferenceLevel,";
                    }
                    if (RepositoryVersion.CompareVersionNumbers("1.00.00.20", DataLimits.SchemaVersion) >= 0)
                    {
                        strJoinRetrievalTx = " r.TimeOfTransmission, ";
                    }
                    // The same column order as the T-SQL list, apart from the fixed timestamp
                    // columns. Each mid-list fragment ends with its own comma, so an empty
                    // fragment leaves valid SQL.
                    strReadColumnList =
                            " a.ObsUID, a.SourceUID, a.SourceUIDType, a.ParentUID, a.ParentUIDType, a.AssocUID, " +
                            " a.[TimeStamp], a.[TimeStampNanoSeconds], a.[PtpTimeStampNanoSeconds]," +
                            strFixNumber +
                            " a.[AttitudeType], a.[INSTime], a.[AttitudeSrcUID], a.[AttitudeSrcUIDType], " +
                            "u.InternalRoll, u.InternalPitch, u.EventID, " +
                            "v.Kx, v.Ky, v.Kz, v.Valid, v.FrequencyHz, v.QBSum, v.GoodSamples, v.DirectionSD, " +
                            "r.TravelTime, r.TravelTimeValid, r.SignalLevel, r.SignalNoiseRatio, r.Doppler, r.PulseLength, r.RangeSD," +
                            strJoinRetrievalFix +
                            strJoinRetrievalTx +
                            " n.NodeID1, n.TAT1, n.TxAssocUID1, n.RxAssocUID1, n.NodeID2, n.TAT2, n.TxAssocUID2, n.RxAssocUID2, " +
                            "n.NodeID3, n.TAT3, n.TxAssocUID3, n.RxAssocUID3, n.NodeID4, n.TAT4, n.TxAssocUID4, n.RxAssocUID4, " +
                            "prh.Pitch, prh.Roll, prh.Heading " +
                            strJoinRetrievalBvo;
                }
                else
                {
                    // A custom field list keeps the same joins, so it may refer to any of the
                    // aliases.
                    strReadColumnList = GetSelectedColumnsSQL(DataLimits);
                }

                // Build the statement.

                string strBvoJoin = "";
                // Same threshold as the Bvo columns, so alias b is joined whenever it is selected.
                // The outer join keeps observations that have no beacon row.
                if (RepositoryVersion.CompareVersionNumbers("1.00.00.19", DataLimits.SchemaVersion) >= 0)
                {
                    strBvoJoin = "LEFT OUTER JOIN BeaconVectorObs b ON u.ObsUID = b.ObsUID ";
                }

                // No row limit goes after SELECT. SQLite takes the limit from the LIMIT fragment
                // appended at the end.
                string strReadSelect = "SELECT " + strReadColumnList;
                // The other tables use inner joins on ObsUID, so an observation missing any one of
                // those rows is left out of the result.
                string strReadFrom =
                "FROM USBLRangeObsExternalAttitude a JOIN USBLRangeObs u ON a.ObsUID = u.ObsUID JOIN USBLVectorObs v ON u.ObsUID = v.ObsUID JOIN RangeObs r ON u.ObsUID = r.ObsUID JOIN Nodes n ON u.ObsUID = n.ObsUID JOIN PitchRollHeadingObs prh ON u.ObsUID = prh.ObsUID " +
                strBvoJoin;

                // Generate the WHERE clauses.

                string strWhereClause = GenerateSQLiteWhereDateClause(DataLimits, "a");
                // The date filter is built for alias a by the SQLite version of the date clause
                // helper.
                AddWhereClauseToList(ref lstWhereStatementList, strWhereClause);

                string strSourceClause = GetSelectedSources(Sources);
                AddWhereClauseToList(ref lstWhereStatementList, strSourceClause);

                string strParentClause = GetSelectedParents(Parents);
                AddWhereClauseToList(ref lstWhereStatementList, strParentClause);

                string strAssociationClause = GetSelectedAssociations(Associations);
                AddWhereClauseToList(ref lstWhereStatementList, strAssociationClause);

                string strDecimateBy = GetDecimation(DataLimits);
                AddWhereClauseToList(ref lstWhereStatementList, strDecimateBy);

                // The same source, parent, association and decimation fragments as the T-SQL
                // builder are combined into one clause here.
                string strFinalWhereStatement = GetWhereClauseFromList(lstWhereStatementList);

                // Get the ordering to specify, for UTC time sorting on either or both tables.

                string strSQLOrderBy = GetOrderBySQL(DataLimits, "a.");

                // Put it all together.

                strReadSQL =
                    strReadSelect +
                    strReadFrom +
                    strFinalWhereStatement +
                    strSQLOrderBy +
                    " " + strLIMIT;
            }
            catch (System.Exception ex)
            {
                // Logs only the exception and returns an empty statement.
                WindowsEvent.Log(ex);
            }

            // The LIMIT fragment is appended after a single space, so an empty fragment leaves
            // only a harmless trailing space.
            return strReadSQL;
        }
    }
}
