/*
 * Serves acoustic vector and range observations from either repository type: ReadData and
 * GenerateSQLStatement switch on the inherited RepositoryType and hand off to a SQL Server or
 * SQLite pair of methods. The builders sort the source UIDs by device type into attitude join
 * conditions and OR-chained where fragments, and give the attitude columns the aliases P1, R1, P2,
 * R2, H1, H2 and HV2. The readers rely on those aliases to pick pitch, roll and heading by
 * fallback, keep rows whose vector and travel time are both valid, and fire RxDataHandler in
 * batches. Connection, command and reader live in inherited fields that are replaced on every
 * read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using Ixmebex.Data.Casius;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes;


namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Provides a concrete [Acoustic] data logger/repository for Casius data
    /// </summary>
    [System.Serializable]
    class CasiusAcousticDataLog : DataItemLog
    {
        /// <summary>
        /// Constructor for incoming data
        /// </summary>
        /// <param name="repository"></param>
        public CasiusAcousticDataLog(IRepositoryDetails repository, Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // A null handler is skipped, so this constructor subscribes nothing to the inherited
            // RxDataHandler. Any handler given here receives every batch that ReadSQLServerData or
            // ReadSQLiteData fires, including the final batch marked as complete.
            if (receivedDataHandler != null) {
                this.RxDataHandler.SubscribeTo(receivedDataHandler);
            }
        }

        /// <summary>
        /// constructor for handling archive data
        /// </summary>
        /// <param name="sqliteCon"></param>
        /// <param name="sqliteTran"></param>
        public CasiusAcousticDataLog(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran)
        {
            
        }

        /// <summary>
        /// Virtual method used to read data from this logger based upon incoming SQL
        /// </summary>
        /// <param name="sSQL"></param>
        /// <param name="RetMethod"></param>
        /// <param name="nBufferSize"></param>
        /// <param name="bLastRepository"></param>
        /// <param name="bReducedSet"></param>
        /// <param name="RetrievedData"></param>
        public override int ReadData(string sSQL, eDataRetrievalMethod RetMethod, int nBufferSize, bool bLastRepository, bool bReducedSet, ref List<ILoggerDataItem> RetrievedData)
        {
            // The result is the number of records this call added, as counted by the chosen
            // reader. For a RepositoryType other than SQL Server or SQLite neither reader runs, so
            // the result stays 0 and RetrievedData is returned untouched.
            int nRetVal = 0;
            try {
                if (this.RepositoryType == eRepositoryType.SQLServer) {
                    nRetVal = ReadSQLServerData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);
                }
                else if (this.RepositoryType == eRepositoryType.SQLite) {
                    nRetVal = ReadSQLiteData(sSQL, RetMethod, nBufferSize, bLastRepository, bReducedSet, ref RetrievedData);

                }
            }
            catch (Exception ex) {
                // Both readers catch their own exceptions and return a count, so this handler only
                // sees failures in the dispatch itself; in that case the count stays 0.
                WindowsEvent.Log(ex, "[LOG]:[CADL] Unexpected exception thrown when reading data.", (int)LoggerCoreEventIDs.Generic_Unexpected_Exception_Retrieve_Data);
            }

            return nRetVal;
        }

        /// <summary>
        /// Virtual method to generate the required SQL for this data from the data retrieval criteria
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Nodes"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <param name="CumulativeDataCount"></param>
        /// <returns></returns>
        public override string GenerateSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Nodes, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // Callers get an empty string rather than an exception when the repository type is not
            // recognised or when building the statement throws, because the builders also return
            // an empty string from their own catch blocks.
            string sRetVal = "";

            try {
                if (this.RepositoryType == eRepositoryType.SQLServer) {
                    sRetVal = GenerateTSQLStatement(Sources, Nodes, Associations, DataLimits, CumulativeDataCount);
                }
                else if (this.RepositoryType == eRepositoryType.SQLite) {
                    sRetVal = GenerateSQLiteStatement(Sources, Nodes, Associations, DataLimits, CumulativeDataCount);
                }
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }

            return sRetVal;
        }

        /// <summary>
        /// Virtual method to generate the required SQL for this count of obs from the data retrieval criteria
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Parents"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        public override string GenerateCountSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits DataLimits)
        {
            // Counting is delegated to the base overload with the table name USBLRangeObs, the
            // same table the data queries alias as u. It does not go through the attitude joins or
            // the fragment list that GenerateTSQLStatement and GenerateSQLiteStatement build.
            return GenerateCountSQLStatement("USBLRangeObs", Sources, Parents, Associations, DataLimits);
        }

        /// <summary>
        /// Method to create the extra join condition required for attitude appended based upon the transceiver in the node
        /// </summary>
        /// <param name="source"> since this is attitude from the transceiver it has to be a transceiver source</param>
        /// <param name="sJoinName"></param>
        /// <returns></returns>
        protected string CreateJoinCondition(List<PhysicalObjectUID> source, string sJoinName)
        {
            // An empty result means no extra condition. Callers paste the result straight after an
            // ON predicate, so a null or empty list leaves that join keyed on the association
            // alone.
            string sJoinCondition = "";
            try {
                if (source != null) {
                    int nCount = source.Count;
                    if (nCount > 0) {
                        // The leading " AND " lets the text follow an existing ON predicate
                        // directly. Example: alias "rp" with UIDs 5 and 9 gives " AND
                        // ((rp.SourceUID = 5) OR (rp.SourceUID = 9))", and a single UID 5 gives "
                        // AND (rp.SourceUID = 5)". The outer parentheses, added only when there is
                        // more than one UID, keep the OR group from binding to the surrounding
                        // ANDs.
                        sJoinCondition = " AND ";
                        if (nCount > 1) {
                            sJoinCondition += "(";
                        }
                        bool bFirst = true;
                        foreach (PhysicalObjectUID tcvrUid in source) {
                            if (bFirst == false) {
                                sJoinCondition += " OR ";
                            }
                            // Here the UID value is written as a bare literal, while the where
                            // fragments built by GetSelectedTcvrSources and GetSelectBcnNodes wrap
                            // it in single quotes.
                            sJoinCondition += string.Format("({0}.SourceUID = {1})", sJoinName, tcvrUid.Value);
                            bFirst = false;
                        }
                        if (nCount > 1) {
                            sJoinCondition += ")";
                        }
                    }
                }
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
            return sJoinCondition;
        }

        /// <summary>
        /// Method used to break the incoming sources into physical device type sources
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="TcvrSrc"></param>
        /// <param name="BcnSrc"></param>
        /// <param name="HdgSrc"></param>
        /// <param name="AttSrc"></param>
        private bool SplitTheSources(List<PhysicalObjectUID> Sources, ref List<PhysicalObjectUID> TcvrSrc, ref List<PhysicalObjectUID> BcnSrc, ref List<PhysicalObjectUID> HdgSrc, ref List<PhysicalObjectUID> AttSrc)
        {
            // The output lists are created only when they arrive null, so lists the caller passes
            // in already filled are appended to. If Sources is null the foreach throws. The catch
            // then returns false, and the lists created so far stay empty. Both builders ignore
            // that result and build an unfiltered query.
            bool bRetVal = false;
            try {
                if (TcvrSrc == null) {
                    TcvrSrc = new List<PhysicalObjectUID>();
                }
                if (BcnSrc == null) {
                    BcnSrc = new List<PhysicalObjectUID>();
                }
                if (HdgSrc == null) {
                    HdgSrc = new List<PhysicalObjectUID>();
                }
                if (AttSrc == null) {
                    AttSrc = new List<PhysicalObjectUID>();
                }
                foreach (PhysicalObjectUID oUID in Sources) {
                    // Each UID is classified by its runtime type, and the first matching test
                    // wins. A UID of any other type lands in no list, so it adds no join condition
                    // and no where fragment.
                    if (oUID is TransceiverDeviceUID) {
                        TcvrSrc.Add(oUID);
                    }
                    else if (oUID is BeaconDeviceUID) {
                        BcnSrc.Add(oUID);
                    }
                    else if (oUID is HeadingDeviceUID) {
                        HdgSrc.Add(oUID);
                    }
                    else if (oUID is PitchRollDeviceUID) {
                        AttSrc.Add(oUID);
                    }
                }
                bRetVal = true;
            }
            catch (Exception ex) {
                bRetVal = false;
                WindowsEvent.Log(ex);
            }
            return bRetVal;
        }

        /// <summary>
        /// method used to construct an SQL clause based upon the transceiver source UIDs
        /// </summary>
        /// <param name="TcvrSrc"></param>
        /// <param name="sSelectedSources"></param>
        /// <returns></returns>
        private bool GetSelectedTcvrSources(List<PhysicalObjectUID> TcvrSrc, ref string sSelectedSources, ref string sSelectedTcvrNode1, ref string sSelectedTcvrNode3)
        {
            // Three parallel OR-chains are built from one list: u.SourceUID, n.NodeID1 and
            // n.NodeID3. Example: UIDs 5 and 9 give "(u.SourceUID = '5') OR (u.SourceUID = '9') "
            // and the matching chains for NodeID1 and NodeID3. All three outputs are reset first,
            // so a null or empty list yields three empty strings.
            bool bRetVal = false;
            try {
                sSelectedSources = "";
                sSelectedTcvrNode1 = "";
                sSelectedTcvrNode3 = "";
                if (TcvrSrc != null && TcvrSrc.Count > 0) {
                    for (int i = 0; i < TcvrSrc.Count; i++) {
                        if (i == 0) {
                            sSelectedSources = string.Format("(u.SourceUID = '{0}') ", TcvrSrc[i].Value.ToString());
                            sSelectedTcvrNode1 = string.Format("(n.NodeID1 = '{0}') ", TcvrSrc[i].Value.ToString());
                            sSelectedTcvrNode3 = string.Format("(n.NodeID3 = '{0}') ", TcvrSrc[i].Value.ToString());
                        }
                        else {
                            sSelectedSources = string.Format("{0}OR (u.SourceUID = '{1}') ", sSelectedSources, TcvrSrc[i].Value.ToString());
                            sSelectedTcvrNode1 = string.Format("{0}OR (n.NodeID1 = '{1}') ", sSelectedTcvrNode1, TcvrSrc[i].Value.ToString());
                            sSelectedTcvrNode3 = string.Format("{0}OR (n.NodeID3 = '{1}') ", sSelectedTcvrNode3, TcvrSrc[i].Value.ToString());
                        }
                    }
                }
                // The result is true even for a null or empty list. It is false only when
                // formatting throws, and the builders in this class do not check it.
                bRetVal = true;
            }
            catch (Exception ex) {
                bRetVal = false;
                WindowsEvent.Log(ex);
            }
            return bRetVal;
        }

        /// <summary>
        /// method used to construct an SQL clause based upon the beacon node UIDs
        /// </summary>
        /// <param name="BcnSrc"></param>
        /// <param name="sSelectedNodes"></param>
        /// <returns></returns>
        private bool GetSelectBcnNodes(List<PhysicalObjectUID> BcnSrc, ref string sSelectedNodes)
        {
            // Beacon UIDs filter on the second node column only. Example: a single UID 7 gives
            // "(n.NodeID2 = '7') ", and a second UID 8 appends "OR (n.NodeID2 = '8') ". A null or
            // empty list yields an empty string.
            bool bRetVal = true;
            try {
                sSelectedNodes = "";
                if (BcnSrc != null && BcnSrc.Count > 0) {
                    for (int i = 0; i < BcnSrc.Count; i++) {
                        if (i == 0) {
                            sSelectedNodes = string.Format("(n.NodeID2 = '{0}') ", BcnSrc[i].Value.ToString());
                        }
                        else {
                            sSelectedNodes = string.Format("{0}OR (n.NodeID2 = '{1}') ", sSelectedNodes, BcnSrc[i].Value.ToString());
                        }
                    }
                }
                bRetVal = true;
            }
            catch (Exception ex) {
                bRetVal = false;
                WindowsEvent.Log(ex);
            }
            return bRetVal;
        }

        /// <summary>
        /// Method used to read data for this logger using a SQL server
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
            // nConfirm records how many items the caller's list already held, so those items are
            // not counted in the result. Example: the caller passes 3 items, nBufferSize is 10,
            // and 15 valid rows follow. The first fire adds 10 - 3 = 7 and resets nConfirm to 0;
            // the 8 rows left are added at the end, for a total of 15.
            int nRetVal = 0;
            int nConfirm = 0;
            if (RetrievedData != null) {
                nConfirm = RetrievedData.Count;
            }
            try {
                // The using block disposes the new connection when the read ends, even when an
                // exception escapes to the outer catch.
                this.Connection = new SqlConnection(this.ConnectionString);
                using (this.Connection) {
                    // Instantiate the command object
                    this.Command = new SqlCommand();
                    if (this.Connection != null && this.Command != null) {
                        Command.Connection = this.Connection;
                        Command.CommandType = CommandType.Text;
                        Command.CommandText = sSQL;
                        // CommandTimeout is in seconds, so a query running longer than a minute
                        // throws. The outer catch then logs the exception and returns the count
                        // reached so far.
                        Command.CommandTimeout = 60;
                        // generate the data type list 
                        List<DataItemType> enTypes = new List<DataItemType>();
                        // The same one-entry type list goes with every batch, so subscribers can
                        // tell that the items are Casius acoustic data.
                        enTypes.Add(DataItemType.CasiusAcousticData);
                        // Open Database and use Q to retrieve the data
                        Connection.Open();
                        Reader = Command.ExecuteReader();
                        // When the query returns no rows, RetrievedData keeps whatever the caller
                        // passed, possibly null, and the final fire below still sends that list.
                        if (Reader.HasRows) {
                            if (RetrievedData == null) {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // create a dictionary for the column count in the data reader
                            Dictionary<string, string> columns = GetRetrievedDataColumnInfo();

                            // Call Read before accessing data
                            DataItem oTics = new DataItem();
                            CommonTime otmRx = CommonTime.MinValue;
                            while (Reader.Read()) {
                                try {
                                    // This fills oTics from the common observation columns and
                                    // returns the receive time through otmRx, which the
                                    // LoggerDataItem below carries.
                                    ExtractRecordsDataItem(oTics, bReducedSet, columns, out otmRx);

                                    double x = ExtractRecordsDataValue("Kx", 0.0D, bReducedSet, columns);
                                    double y = ExtractRecordsDataValue("Ky", 0.0D, bReducedSet, columns);
                                    double z = ExtractRecordsDataValue("Kz", 0.0D, bReducedSet, columns);
                                    bool kValid = ExtractRecordsDataValue("Valid", false, bReducedSet, columns);
                                    double hz = ExtractRecordsDataValue("FrequencyHz", 0d, bReducedSet, columns);
                                    double qbS = ExtractRecordsDataValue("QBSum", 0d, bReducedSet, columns);
                                    // The stored travel time is read as a long and divided by
                                    // 10000. Example: a stored 25000 becomes 2.5.
                                    double tt = ExtractRecordsDataValue("TravelTime", (long)0d, bReducedSet, columns) / 10000d;
                                    bool ttv = ExtractRecordsDataValue("TravelTimeValid", false, bReducedSet, columns);
                                    long n1 = ExtractRecordsDataValue("NodeID1", (long)0, bReducedSet, columns);
                                    long n2 = ExtractRecordsDataValue("NodeID2", (long)0, bReducedSet, columns);
                                    long n3 = ExtractRecordsDataValue("NodeID3", (long)0, bReducedSet, columns);
                                    // Each attitude value ends as either a column value or NaN.
                                    // NaN marks pitch, roll or heading as unavailable; it is never
                                    // 0.
                                    double p = 0, r = 0, h = 0;

                                    // Pitch prefers P2, from the PitchRollObs join, and falls back
                                    // to P1, from the PitchRollHeadingObs join. It is NaN when
                                    // both are NULL or not in a reduced column set. Example: P2
                                    // NULL and P1 1.5 give p = 1.5. A NULL checked here comes from
                                    // an unmatched LEFT JOIN.
                                    if (!bReducedSet || columns.ContainsKey("P2")) {
                                        if (Reader["P2"] != DBNull.Value) {
                                            p = ExtractRecordsDataValue("P2", 0.0d, bReducedSet, columns);
                                        }
                                        else {
                                            if (!bReducedSet || columns.ContainsKey("P1")) {
                                                if (Reader["P1"] != DBNull.Value) {
                                                    p = ExtractRecordsDataValue("P1", 0.0d, bReducedSet, columns);
                                                }
                                                else {
                                                    p = double.NaN;
                                                }
                                            }
                                            else {
                                                p = double.NaN;
                                            }
                                        }
                                    }
                                    else {
                                        if (!bReducedSet || columns.ContainsKey("P1")) {
                                            if (Reader["P1"] != DBNull.Value) {
                                                p = ExtractRecordsDataValue("P1", 0.0d, bReducedSet, columns);
                                            }
                                            else {
                                                p = double.NaN;
                                            }
                                        }
                                        else {
                                            p = double.NaN;
                                        }
                                    }

                                    // Roll uses the same order as pitch: R2 from PitchRollObs
                                    // first, then R1 from PitchRollHeadingObs, otherwise NaN.
                                    if (!bReducedSet || columns.ContainsKey("R2")) {
                                        if (Reader["R2"] != DBNull.Value) {
                                            r = ExtractRecordsDataValue("R2", 0.0d, bReducedSet, columns);
                                        }
                                        else {
                                            if (!bReducedSet || columns.ContainsKey("R1")) {
                                                if (Reader["R1"] != DBNull.Value) {
                                                    r = ExtractRecordsDataValue("R1", 0.0d, bReducedSet, columns);
                                                }
                                                else {
                                                    r = double.NaN;
                                                }
                                            }
                                            else {
                                                r = double.NaN;
                                            }
                                        }
                                    }
                                    else {
                                        if (!bReducedSet || columns.ContainsKey("R1")) {
                                            if (Reader["R1"] != DBNull.Value) {
                                                r = ExtractRecordsDataValue("R1", 0.0d, bReducedSet, columns);
                                            }
                                            else {
                                                r = double.NaN;
                                            }
                                        }
                                        else {
                                            r = double.NaN;
                                        }
                                    }

                                    // Heading reverses the preference. H1, from HeadingObs, comes
                                    // first. H2, from PitchRollHeadingObs, is used only when it is
                                    // not NULL and HV2 is true. Example: H1 NULL, H2 90 and HV2
                                    // false give NaN. Note that && binds tighter than ||, so the
                                    // guard reads !bReducedSet || (H2 && HV2).
                                    if (!bReducedSet || columns.ContainsKey("H1")) {
                                        if (Reader["H1"] != DBNull.Value) {
                                            h = ExtractRecordsDataValue("H1", 0.0d, bReducedSet, columns);
                                        }
                                        else {
                                            if (!bReducedSet || columns.ContainsKey("H2") && columns.ContainsKey("HV2")) {
                                                if (Reader["H2"] != DBNull.Value && (bool)Reader["HV2"] == true) {
                                                    h = ExtractRecordsDataValue("H2", 0.0d, bReducedSet, columns);
                                                }
                                                else {
                                                    h = double.NaN;
                                                }
                                            }
                                            else {
                                                h = double.NaN;
                                            }
                                        }
                                    }
                                    else {
                                        if (!bReducedSet || columns.ContainsKey("H2") && columns.ContainsKey("HV2")) {
                                            if (Reader["H2"] != DBNull.Value && (bool)Reader["HV2"] == true) {
                                                h = ExtractRecordsDataValue("H2", 0.0d, bReducedSet, columns);
                                            }
                                            else {
                                                h = double.NaN;
                                            }
                                        }
                                        else {
                                            h = double.NaN;
                                        }
                                    }

                                    // A row becomes a record only when both the vector Valid flag
                                    // and TravelTimeValid are true. Other rows are dropped without
                                    // logging, but the buffer check below still runs after them.
                                    if (kValid & ttv) {
                                        CasiusAcousticData acoustic = new CasiusAcousticData(
                                            oTics.ObsUID as ObservationUID, oTics.SourceUID as PhysicalObjectUID, oTics.ParentUID,
                                            oTics.AssocUID, oTics.TimeStamp, x, y, z, hz, qbS, tt, p, r, h, n1, n2, n3);
                                        if (acoustic != null) {
                                            // The record carries the receive time that
                                            // ExtractRecordsDataItem gave back. FixNumber is
                                            // copied onto the record after it has been wrapped.
                                            ILoggerDataItem item = new LoggerDataItem(acoustic, otmRx);
                                            acoustic.FixNumber = oTics.FixNumber;
                                            RetrievedData.Add(item);
                                        }
                                    }
                                }
                                catch (Exception ex) {
                                    // A row that fails to convert is logged and skipped, and the
                                    // loop goes on with the next row. Items already added are
                                    // kept.
                                    WindowsEvent.Log(ex, "[LOG]:[CADL] Unexpected exception thrown when extracting obs data.", (int)LoggerCoreEventIDs.Generic_Unexpected_Exception_Extract_Data);
                                }
                                // A buffered read fires a non-final batch once the list reaches
                                // exactly nBufferSize. It then starts a new list, so the
                                // subscriber keeps the fired list and later rows never reach it.
                                // The count adds only the items this call added to that batch.
                                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize) {
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, enTypes, false));
                                    nRetVal = nRetVal + (RetrievedData.Count - nConfirm);
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nConfirm = 0;
                                }
                            }
                        }
                        // The reader must be closed before the connection. A batch marked as final
                        // is fired only for the last repository, so subscribers know that no more
                        // data follows.
                        Reader.Close();
                        if (this.RxDataHandler != null) {
                            if (bLastRepository) {
                                if (!bReducedSet) {
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, enTypes, true));
                                }
                                else {
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, enTypes, true));

                                }
                            }
                            // This adds the rows left after the last full buffer. For a repository
                            // that is not the last, the partial list goes back to the caller
                            // through the ref parameter. Passing it to the next read puts its size
                            // into that call's nConfirm, so those items are not counted twice.
                            if (RetrievedData != null) {
                                nRetVal = nRetVal + (RetrievedData.Count - nConfirm);
                            }
                        }
                    }
                    // The explicit close ends the session before the using block disposes the
                    // connection.
                    Connection.Close();
                }
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex, "[LOG]:[CADL] Unexpected exception thrown when reading data.", (int)LoggerCoreEventIDs.Generic_Unexpected_Exception_Retrieve_Data);
            }
            return nRetVal;
        }

        /// <summary>
        /// method used to generate the TSQL text for this data logger
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Nodes"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        private string GenerateTSQLStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Nodes, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // On any exception the builder logs it and returns an empty string, so the caller
            // receives no statement at all and never a partial one.
            string sRetVal = "";

            try {
                string sTcvrPart = "", sSelectedTcvrNode1 = "", sSelectedTcvrNode3 = "";
                string sBcnPart = "";
                string sFinalWhere = "";
                List<string> whereClauses = new List<string>();


                List<PhysicalObjectUID> TcvrSrc = null;
                List<PhysicalObjectUID> BcnSrc = null;
                List<PhysicalObjectUID> HdgSrc = null;
                List<PhysicalObjectUID> AttSrc = null;
                // The result is ignored; after a failure the lists are empty, and the query is
                // built without source filters.
                this.SplitTheSources(Sources, ref TcvrSrc, ref BcnSrc, ref HdgSrc, ref AttSrc);
                // Heading-device UIDs restrict the two heading joins, h and rphdg.
                // Pitch-roll-device UIDs restrict the two pitch/roll joins, rp and rph. An empty
                // list gives an empty condition.
                string sAttitudeHeadingJoin = this.CreateJoinCondition(HdgSrc, "h");
                string sAttitudeJoin_rp = this.CreateJoinCondition(AttSrc, "rp");
                string sAttitudeJoin_rph = this.CreateJoinCondition(AttSrc, "rph");
                string sAttitudeJoin_rphdg = this.CreateJoinCondition(HdgSrc, "rphdg");

                // The TOP text from DataLimits goes straight after DISTINCT, so any row limit
                // applies to the distinct rows.
                string TopN = GetTopN(DataLimits);
                
                // SET NOCOUNT ON stops SQL Server from sending row-count messages ahead of the
                // result set.
                string sCommands = "SET NOCOUNT ON ";
                string sColumns = "SELECT DISTINCT " + TopN + " u.ObsUID, u.SourceUID, u.SourceUIDType, u.ParentUID, u.ParentUIDType," +
                                            " u.AssocUID, ";
                if (RepositoryVersion.CompareVersionNumbers("2.00.00.21", this.Repository.Version.SchemaVersion) >= 0) {
                    sColumns += "u.[TimeStamp], u.[CommonTimeStampTicks], u.[InstrumentTimeStampTicks], u.[TimeOriginatorUID], ";
                }
                else {
                    sColumns += "u.[TimeStamp], u.[TimeStampNanoSeconds], u.[PtpTimeStampNanoSeconds], ";
                }
                // The aliases P1/R1 (rph), P2/R2 (rp), H1 (h), H2 and HV2 (rphdg) are the names
                // the readers look up. Renaming one here breaks the pitch, roll and heading
                // fallback.
                sColumns += "v.Kx, v.Ky, v.Kz, v.Valid, v.FrequencyHz, v.QBSum, r.TravelTime, r.TravelTimeValid, " +
                    "n.NodeID1, n.TAT1, n.NodeID2, n.TAT2, n.NodeID3, n.TAT3, rph.Pitch as 'P1', rph.Roll as 'R1', " +
                    "rp.Pitch as 'P2', rp.Roll as 'R2', h.Heading as 'H1', rphdg.Heading as 'H2', rphdg.HeadingValid as 'HV2' ";
                // The inner joins require vector, range and node rows for every observation. The
                // attitude LEFT JOINs keep observations that have no attitude, and their columns
                // come back NULL. Each attitude join keys on n.RxAssocUID3, leaves out NACK rows,
                // and keeps only the row with the highest AttitudeType for that association. The
                // subqueries reuse the outer alias, so the appended source condition inside them
                // filters the subquery's own rows.
                string sTables = "FROM USBLRangeObs u JOIN USBLVectorObs v ON u.ObsUID = v.ObsUID " +
                    "JOIN RangeObs r ON u.ObsUID = r.ObsUID " +
                    "JOIN Nodes n ON u.ObsUID = n.ObsUID " +
                    "LEFT JOIN PitchRollHeadingObs rph ON n.RxAssocUID3 = rph.AssocUID " + sAttitudeJoin_rph + " AND" +
                    " (rph.AttitudeType != " + ((int)AttitudeType.Unknown).ToString() + ") " +
                    " AND (rph.AttitudeType = (SELECT MAX([AttitudeType]) from PitchRollHeadingObs rph WHERE AssocUID = n.RxAssocUID3 " + sAttitudeJoin_rph + ")) " +
                    "LEFT JOIN PitchRollObs rp ON n.RxAssocUID3 = rp.AssocUID" + sAttitudeJoin_rp + " AND" +
                    " (rp.AttitudeType != " + ((int)AttitudeType.Unknown).ToString() + ") " +
                    " AND (rp.AttitudeType = (SELECT MAX([AttitudeType]) from PitchRollObs rp WHERE AssocUID = n.RxAssocUID3 " + sAttitudeJoin_rp + ")) " +
                    "LEFT JOIN HeadingObs h ON n.RxAssocUID3 = h.AssocUID" + sAttitudeHeadingJoin + " " +
                    "LEFT JOIN PitchRollHeadingObs rphdg ON n.RxAssocUID3 = rphdg.AssocUID" + sAttitudeJoin_rphdg + " AND" +
                    " (rphdg.AttitudeType != " + ((int)AttitudeType.Unknown).ToString() + ") " +
                     " AND (rphdg.AttitudeType = (SELECT MAX([AttitudeType]) from PitchRollHeadingObs rphdg WHERE AssocUID = n.RxAssocUID3 " + sAttitudeJoin_rphdg + ")) ";

                // The fragments are collected in order: date window, transceiver sources, beacon
                // nodes, NodeID1 and NodeID3. Each one goes through AddWhereClauseToList, even
                // when a device type was absent and the fragment is empty.
                string sWhere = GenerateTSQLWhereDateClause(DataLimits, "u", false);
                AddWhereClauseToList(ref whereClauses, sWhere);
                GetSelectedTcvrSources(TcvrSrc, ref sTcvrPart, ref sSelectedTcvrNode1, ref sSelectedTcvrNode3);
                AddWhereClauseToList(ref whereClauses, sTcvrPart);
                GetSelectBcnNodes(BcnSrc, ref sBcnPart);
                AddWhereClauseToList(ref whereClauses, sBcnPart);
                AddWhereClauseToList(ref whereClauses, sSelectedTcvrNode1);
                AddWhereClauseToList(ref whereClauses, sSelectedTcvrNode3);
                // This clause is added directly rather than through AddWhereClauseToList, so it is
                // always present. It requires the nonzero receiver association that every attitude
                // join is keyed on.
                whereClauses.Add("(n.RxAssocUID3 <> 0) ");

                sFinalWhere = GetWhereClauseFromList(whereClauses);
                
                // The ordering columns are given the alias prefix "u." so they refer to the range
                // observation table.
                string sOrderBy = GetOrderBySQL(DataLimits, "u.");
                // The parts are joined in order: session command, columns (TOP already included),
                // tables, where, order by.
                sRetVal = sCommands + sColumns + sTables + sFinalWhere + sOrderBy;
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }

            return sRetVal;
        }

        /// <summary>
        /// method used to read data for this logger using a SQLite database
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
            // nConfirm excludes items the caller's list already held from the count, just as in
            // the SQL Server reader, and it is reset whenever a full buffer is fired.
            int nRetVal = 0;
            int nConfirm = 0;
            if (RetrievedData != null) {
                nConfirm = RetrievedData.Count;
            }
            try {
                // The repository is opened read-only. This read sets no command timeout, unlike
                // the SQL Server path's 60 seconds.
                this.SQLiteCon = this.GetConnection(this.Repository, true, SQLiteDatabaseOptions.fReadOnly);
                using (this.SQLiteCon) {
                    // Instantiate the command object
                    this.SQLiteCmd = this.SQLiteCon.CreateCommand();
                    if (this.SQLiteCon != null && this.SQLiteCmd != null) {
                        SQLiteCmd.CommandType = CommandType.Text;
                        SQLiteCmd.CommandText = sSQL;
                        // generate the data type list 
                        List<DataItemType> enTypes = new List<DataItemType>();
                        enTypes.Add(DataItemType.CasiusAcousticData);
                        // The query runs on a command created from the connection, so no separate
                        // Connection assignment is needed.
                        SQLiteReader = SQLiteCmd.ExecuteReader();
                        // With no rows, RetrievedData stays as passed, possibly null, and only the
                        // final fire and the count below run.
                        if (SQLiteReader.HasRows) {
                            if (RetrievedData == null) {
                                RetrievedData = new List<ILoggerDataItem>();
                            }

                            // create a dictionary for the column count in the data reader
                            Dictionary<string, string> columns = GetRetrievedSQLiteDataColumnInfo();

                            // Call Read before accessing data
                            DataItem oTics = new DataItem();
                            CommonTime otmRx = CommonTime.MinValue;
                            while (SQLiteReader.Read()) {
                                try {
                                    // As on the SQL Server path, this extractor gives back the
                                    // receive time.
                                    ExtractSQLiteRecordsDataItem(oTics, bReducedSet, columns, out otmRx);

                                    double x = ExtractSQLiteRecordsDataValue("Kx", 0.0D, bReducedSet, columns);
                                    double y = ExtractSQLiteRecordsDataValue("Ky", 0.0D, bReducedSet, columns);
                                    double z = ExtractSQLiteRecordsDataValue("Kz", 0.0D, bReducedSet, columns);
                                    bool kValid = ExtractSQLiteRecordsDataValue("Valid", false, bReducedSet, columns);
                                    double hz = ExtractSQLiteRecordsDataValue("FrequencyHz", 0d, bReducedSet, columns);
                                    double qbS = ExtractSQLiteRecordsDataValue("QBSum", 0d, bReducedSet, columns);
                                    // The same arithmetic as the SQL Server reader: the stored
                                    // long is divided by 10000, so 25000 becomes 2.5.
                                    double tt = ExtractSQLiteRecordsDataValue("TravelTime", (long)0d, bReducedSet, columns) / 10000d;
                                    bool ttv = ExtractSQLiteRecordsDataValue("TravelTimeValid", false, bReducedSet, columns);
                                    long n1 = ExtractSQLiteRecordsDataValue("NodeID1", (long)0, bReducedSet, columns);
                                    long n2 = ExtractSQLiteRecordsDataValue("NodeID2", (long)0, bReducedSet, columns);
                                    long n3 = ExtractSQLiteRecordsDataValue("NodeID3", (long)0, bReducedSet, columns);
                                    double p=0, r=0, h=0;

                                    // IsDBNull with GetOrdinal replaces the DBNull comparison of
                                    // the SQL Server path. The priority is the same: P2, then P1,
                                    // otherwise NaN.
                                    if (!bReducedSet || columns.ContainsKey("P2")) {
                                        if (SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("P2")) == false) {
                                            p = ExtractSQLiteRecordsDataValue("P2", 0.0d, bReducedSet, columns);
                                        }
                                        else {
                                            if (!bReducedSet || columns.ContainsKey("P1")) {
                                                if (SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("P1")) == false) {
                                                    p = ExtractSQLiteRecordsDataValue("P1", 0.0d, bReducedSet, columns);
                                                }
                                                else {
                                                    p = double.NaN;
                                                }
                                            }
                                            else {
                                                p = double.NaN;
                                            }
                                        }
                                    }
                                    else {
                                        if (!bReducedSet || columns.ContainsKey("P1")) {
                                            if (SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("P1")) == false) {
                                                p = ExtractSQLiteRecordsDataValue("P1", 0.0d, bReducedSet, columns);
                                            }
                                            else {
                                                p = double.NaN;
                                            }
                                        }
                                        else {
                                            p = double.NaN;
                                        }
                                    }

                                    // Roll again prefers R2 from PitchRollObs over R1 from
                                    // PitchRollHeadingObs, otherwise NaN.
                                    if (!bReducedSet || columns.ContainsKey("R2")) {
                                        if (SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("R2")) == false) {
                                            r = ExtractSQLiteRecordsDataValue("R2", 0.0d, bReducedSet, columns);
                                        }
                                        else {
                                            if (!bReducedSet || columns.ContainsKey("R1")) {
                                                if (SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("R1")) == false) {
                                                    r = ExtractSQLiteRecordsDataValue("R1", 0.0d, bReducedSet, columns);
                                                }
                                                else {
                                                    r = double.NaN;
                                                }
                                            }
                                            else {
                                                r = double.NaN;
                                            }
                                        }
                                    }
                                    else {
                                        if (!bReducedSet || columns.ContainsKey("R1")) {
                                            if (SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("R1")) == false) {
                                                r = ExtractSQLiteRecordsDataValue("R1", 0.0d, bReducedSet, columns);
                                            }
                                            else {
                                                r = double.NaN;
                                            }
                                        }
                                        else {
                                            r = double.NaN;
                                        }
                                    }

                                    // Heading prefers H1 from HeadingObs, then H2 only when HV2 is
                                    // true, otherwise NaN; the same grouping of && within ||
                                    // applies.
                                    if (!bReducedSet || columns.ContainsKey("H1")) {
                                        if (SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("H1")) == false) {
                                            h = ExtractSQLiteRecordsDataValue("H1", 0.0d, bReducedSet, columns);
                                        }
                                        else {
                                            if (!bReducedSet || columns.ContainsKey("H2") && columns.ContainsKey("HV2")) {
                                                if (SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("H2")) == false && (bool)SQLiteReader["HV2"] == true) {
                                                    h = ExtractSQLiteRecordsDataValue("H2", 0.0d, bReducedSet, columns);
                                                }
                                                else {
                                                    h = double.NaN;
                                                }
                                            }
                                            else {
                                                h = double.NaN;
                                            }
                                        }
                                    }
                                    else {
                                        if (!bReducedSet || columns.ContainsKey("H2") && columns.ContainsKey("HV2")) {
                                            if (SQLiteReader.IsDBNull(SQLiteReader.GetOrdinal("H2")) == false && (bool)SQLiteReader["HV2"] == true) {
                                                h = ExtractSQLiteRecordsDataValue("H2", 0.0d, bReducedSet, columns);
                                            }
                                            else {
                                                h = double.NaN;
                                            }
                                        }
                                        else {
                                            h = double.NaN;
                                        }
                                    }

                                    // The same validity rule as the SQL Server reader: both the
                                    // vector Valid flag and TravelTimeValid must be true.
                                    if (kValid & ttv) {
                                        CasiusAcousticData acoustic = new CasiusAcousticData(
                                            oTics.ObsUID as ObservationUID, oTics.SourceUID as PhysicalObjectUID, oTics.ParentUID, 
                                            oTics.AssocUID, oTics.TimeStamp, x, y, z, hz, qbS, tt, p, r, h, n1, n2, n3);
                                        // No FixNumber is copied onto SQLite records here.
                                        RetrievedData.Add(new LoggerDataItem(acoustic, otmRx));
                                    }
                                }
                                catch (Exception ex) {
                                    // A row that fails to convert is logged and skipped; the read
                                    // goes on with the next row.
                                    WindowsEvent.Log(ex, "[LOG]:[CADL] Unexpected exception thrown when extracting obs data.", (int)LoggerCoreEventIDs.Generic_Unexpected_Exception_Extract_Data);
                                }
                                // The same buffered flush as the SQL Server reader: a non-final
                                // batch fires at exactly nBufferSize, and a new list replaces the
                                // fired one.
                                if (this.RxDataHandler != null && RetMethod == eDataRetrievalMethod.Buffered && RetrievedData.Count == nBufferSize) {
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, enTypes, false));
                                    nRetVal = nRetVal + (RetrievedData.Count - nConfirm);
                                    RetrievedData = new List<ILoggerDataItem>();
                                    nConfirm = 0;
                                }
                            }
                        }
                        // Only the last repository sends a batch marked as final. Otherwise the
                        // remaining items go back to the caller through RetrievedData.
                        SQLiteReader.Close();
                        if (this.RxDataHandler != null) {
                            if (bLastRepository) {
                                if (!bReducedSet) {
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, enTypes, true));
                                }
                                else {
                                    this.RxDataHandler.Fire(this, new ReceivedLoggerDataEventArgs(RetrievedData, enTypes, true));

                                }
                            }
                            // This adds the rows left after the last full buffer, minus any items
                            // the caller already held if no flush took place.
                            if (RetrievedData != null) {
                                nRetVal = nRetVal + (RetrievedData.Count - nConfirm);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex, "[LOG]:[CADL] Unexpected exception thrown when reading data.", (int)LoggerCoreEventIDs.Generic_Unexpected_Exception_Retrieve_Data);
            }
            return nRetVal;
        }

        /// <summary>
        /// method used to generate the SQLite text for this data logger
        /// </summary>
        /// <param name="Sources"></param>
        /// <param name="Nodes"></param>
        /// <param name="Associations"></param>
        /// <param name="DataLimits"></param>
        /// <returns></returns>
        private string GenerateSQLiteStatement(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Nodes, List<AssociationUID> Associations, IReadDataLimits DataLimits, int CumulativeDataCount)
        {
            // The SQLite builder never sends SET NOCOUNT ON and never checks the schema version.
            // It always selects the nanosecond time columns, and it limits rows with LIMIT rather
            // than TOP.
            string sRetVal = "";

            try {
                string sTcvrPart = "", sSelectedTcvrNode1 = "", sSelectedTcvrNode3 = "";
                string sBcnPart = "";
                string sFinalWhere = "";
                List<string> whereClauses = new List<string>();


                List<PhysicalObjectUID> TcvrSrc = null;
                List<PhysicalObjectUID> BcnSrc = null;
                List<PhysicalObjectUID> HdgSrc = null;
                List<PhysicalObjectUID> AttSrc = null;
                // The sources are split exactly as for SQL Server, so the same device UIDs give
                // the same join conditions and where fragments.
                this.SplitTheSources(Sources, ref TcvrSrc, ref BcnSrc, ref HdgSrc, ref AttSrc);
                string sAttitudeHeadingJoin = this.CreateJoinCondition(HdgSrc, "h");
                string sAttitudeJoin_rp = this.CreateJoinCondition(AttSrc, "rp");
                string sAttitudeJoin_rph = this.CreateJoinCondition(AttSrc, "rph");
                string sAttitudeJoin_rphdg = this.CreateJoinCondition(HdgSrc, "rphdg");

                // The LIMIT text is built here but only appended at the very end, because SQLite
                // expects LIMIT after ORDER BY.
                string LIMIT = GetLIMIT(DataLimits);
             
                // The column aliases must match the names ReadSQLiteData looks up: P1/R1 from rph,
                // P2/R2 from rp, H1 from h, and H2/HV2 from rphdg.
                string Columns = "SELECT DISTINCT u.ObsUID, u.SourceUID, u.SourceUIDType, u.ParentUID, u.ParentUIDType," +
                                            " u.AssocUID, u.[TimeStamp], u.[TimeStampNanoSeconds], u.[PtpTimeStampNanoSeconds], " +
                                             "v.Kx, v.Ky, v.Kz, v.Valid, v.FrequencyHz, v.QBSum, r.TravelTime, r.TravelTimeValid, " +
                    "n.NodeID1, n.TAT1, n.NodeID2, n.TAT2, n.NodeID3, n.TAT3, rph.Pitch as 'P1', rph.Roll as 'R1', " +
                    "rp.Pitch as 'P2', rp.Roll as 'R2', h.Heading as 'H1', rphdg.Heading as 'H2', rphdg.HeadingValid as 'HV2' ";
                // The joins are the same as in the T-SQL builder: the inner joins need vector,
                // range and node rows, and each attitude LEFT JOIN keeps only the non-NACK row
                // with the highest AttitudeType for the receiver association.
                string Tables = "FROM USBLRangeObs u JOIN USBLVectorObs v ON u.ObsUID = v.ObsUID " +
                    "JOIN RangeObs r ON u.ObsUID = r.ObsUID " +
                    "JOIN Nodes n ON u.ObsUID = n.ObsUID " +
                    "LEFT JOIN PitchRollHeadingObs rph ON n.RxAssocUID3 = rph.AssocUID " + sAttitudeJoin_rph + " AND" +
                    " (rph.AttitudeType != " + ((int)AttitudeType.Unknown).ToString() + ") " +
                    " AND (rph.AttitudeType = (SELECT MAX([AttitudeType]) from PitchRollHeadingObs rph WHERE AssocUID = n.RxAssocUID3 " + sAttitudeJoin_rph + ")) " +
                    "LEFT JOIN PitchRollObs rp ON n.RxAssocUID3 = rp.AssocUID" + sAttitudeJoin_rp + " AND" +
                    " (rp.AttitudeType != " + ((int)AttitudeType.Unknown).ToString() + ") " +
                    " AND (rp.AttitudeType = (SELECT MAX([AttitudeType]) from PitchRollObs rp WHERE AssocUID = n.RxAssocUID3 " + sAttitudeJoin_rp + ")) " +
                    "LEFT JOIN HeadingObs h ON n.RxAssocUID3 = h.AssocUID" + sAttitudeHeadingJoin + " " +
                    "LEFT JOIN PitchRollHeadingObs rphdg ON n.RxAssocUID3 = rphdg.AssocUID" + sAttitudeJoin_rphdg + " AND" +
                    " (rphdg.AttitudeType != " + ((int)AttitudeType.Unknown).ToString() + ") " +
                     " AND (rphdg.AttitudeType = (SELECT MAX([AttitudeType]) from PitchRollHeadingObs rphdg WHERE AssocUID = n.RxAssocUID3 " + sAttitudeJoin_rphdg + ")) ";

                // The SQLite date clause builder takes only the table alias, unlike the T-SQL
                // variant, which takes an extra flag.
                string sWhere = GenerateSQLiteWhereDateClause(DataLimits, "u");
                AddWhereClauseToList(ref whereClauses, sWhere);
                GetSelectedTcvrSources(TcvrSrc, ref sTcvrPart, ref sSelectedTcvrNode1, ref sSelectedTcvrNode3);
                AddWhereClauseToList(ref whereClauses, sTcvrPart);
                GetSelectBcnNodes(BcnSrc, ref sBcnPart);
                AddWhereClauseToList(ref whereClauses, sBcnPart);
                AddWhereClauseToList(ref whereClauses, sSelectedTcvrNode1);
                AddWhereClauseToList(ref whereClauses, sSelectedTcvrNode3);
                // This clause is added directly, so SQLite queries also always exclude
                // observations whose receiver association is zero.
                whereClauses.Add("(n.RxAssocUID3 <> 0) ");

                sFinalWhere = GetWhereClauseFromList(whereClauses);
                
                string sOrderBy = GetOrderBySQL(DataLimits, "u.");
                // The parts are joined in order: columns, tables, where, order by, then a space
                // and the LIMIT text, which SQLite accepts only after ORDER BY.
                sRetVal = Columns + Tables + sFinalWhere + sOrderBy + " " + LIMIT;
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }

            return sRetVal;
        }

    }
}
