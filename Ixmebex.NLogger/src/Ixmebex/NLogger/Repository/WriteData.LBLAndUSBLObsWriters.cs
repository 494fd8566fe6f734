/*
 * Turns one logged observation into rows in shared in-memory tables, with one method per
 * observation kind: LBL range, USBL vector and USBL range. Each method casts loggerData.DataItem,
 * runs the UID checks, looks up every table it touches and takes a write lock on each, in a fixed
 * order, before touching any buffer. In Logger mode it builds DataRows, adds them to each table's
 * DataTableBuffer and increments that table's RowCount. In LiveNet mode it only appends the
 * observation object to the primary table's DataBuffer. Messages from the ExtractDouble calls
 * gather in a per-call errors list that goes to CheckWhetherToRaiseCheckBoundsAlarm once the locks
 * are released.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading;
using System.Linq;
using Ixmebex.EventModel;
using Ixmebex.UID;
using System.Xml.Linq;

using Ixmebex;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.Observations;

#endregion

namespace Ixmebex.NLogger.Repository
{
    #region WriteData

    public partial class WriteData : EverlastingMarshalByRefObject, IWriteData, IWriteDataConfig
    {
        #region WriteDataSetThread_LBLRangeObs

        /// <summary>
        /// Writes an ILBLRangeObs as up to four related rows: LBLRangeObs, RangeObs, Nodes and,
        /// when present, BeaconVectorObs. The method only ever sets the flag to true, never to
        /// false, so it returns the incoming value unchanged when nothing is written; a caller's
        /// earlier true survives a skipped write. Exceptions are logged through WindowsEvent and
        /// never rethrown, so a caller cannot tell a failure from a skipped write except by the
        /// returned flag.
        /// </summary>
        private bool WriteDataSetThread_LBLRangeObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            try
            {
                ILBLRangeObs serverObs = loggerData.DataItem as ILBLRangeObs;
                // Filled by the ExtractDouble helpers during this call only; it is read once,
                // after the locks are released, by the bounds-alarm check at the end.
                List<string> errors = new List<string>();

                // Both UID checks run before any table lookup or lock is taken, so they never run
                // while a table lock is held.
                CheckForInvalidObsUID(serverObs, "WriteDataSetThread_LBLRangeObs", "LBLRangeObs");
                CheckForInvalidSourceUID(serverObs, "WriteDataSetThread_LBLRangeObs", "LBLRangeObs");

                // Lock each of the tables individually and in a defined order.
                ApplicationDataTable appDataTable_LBLRangeObs = GetApplicationDataTable(ApplicationTables.LBLRangeObs);
                ApplicationDataTable appDataTable_RangeObs = GetApplicationDataTable(ApplicationTables.RangeObs);
                ApplicationDataTable appDataTable_Nodes = GetApplicationDataTable(ApplicationTables.Nodes);
                ApplicationDataTable appDataTable_BVOObs = GetApplicationDataTable(ApplicationTables.BeaconVectorObs);

                // All four tables must be found; if any lookup returns null, nothing is locked or
                // written, the bounds check is skipped, and the incoming flag is returned.
                if ((appDataTable_LBLRangeObs != null) &&
                    (appDataTable_RangeObs != null) &&
                    (appDataTable_Nodes != null) &&
                    (appDataTable_BVOObs != null))
                {
                    // Locks are taken in the order LBLRangeObs, RangeObs, Nodes, BeaconVectorObs
                    // and released in reverse as the using blocks unwind. The USBL range writer
                    // below keeps RangeObs, Nodes and BeaconVectorObs in this same relative order,
                    // so two writers never each hold a lock the other is waiting for. The beacon
                    // table is locked even in LiveNet mode and when no beacon row will be added.
                    using (appDataTable_LBLRangeObs.Lock.EnterWrite(33000))
                    using (appDataTable_RangeObs.Lock.EnterWrite(33000))
                    using (appDataTable_Nodes.Lock.EnterWrite(33000))
                    using (appDataTable_BVOObs.Lock.EnterWrite(33000))
                    {
                        // This inner try sits inside the locks, so an exception while building
                        // rows is logged here, the using blocks still release every lock, and the
                        // bounds check after the block still runs.
                        try
                        {
                            // RepositoryType selects the target: Logger fills the DataTableBuffer
                            // tables, LiveNet fills DataBuffer, and any other value writes nothing
                            // and leaves the flag as given.
                            if (this.RepositoryType == eRepositoryType.SQLServer)
                            {
                                // All four buffers must exist even though the beacon row is
                                // optional, so a missing beacon buffer also stops the LBL, range
                                // and node rows from being written.
                                if ((appDataTable_LBLRangeObs.DataTableBuffer != null) &&
                                    (appDataTable_RangeObs.DataTableBuffer != null) &&
                                    (appDataTable_Nodes.DataTableBuffer != null) &&
                                    (appDataTable_BVOObs.DataTableBuffer != null))
                                {
                                    // NewRow only creates a detached row with the table's columns;
                                    // nothing enters a table until the Rows.Add calls near the
                                    // end, so an exception while filling columns leaves all four
                                    // tables unchanged.
                                    DataRow newRow_LBLRangeObs = appDataTable_LBLRangeObs.DataTableBuffer.NewRow();
                                    DataRow newRow_RangeObs = appDataTable_RangeObs.DataTableBuffer.NewRow();
                                    DataRow newRow_Node = appDataTable_Nodes.DataTableBuffer.NewRow();

                                    // The same helper is run again on the RangeObs row below with
                                    // that table's name, so both rows are filled from the same
                                    // loggerData before their own columns are set.
                                    SetDataRowsDataItemData(ref newRow_LBLRangeObs, loggerData, ApplicationTables.LBLRangeObs, true);

                                    // The NoNulls or AllowingNulls form is chosen per column:
                                    // Depth and Temperature use NoNulls, while SurfaceSV and
                                    // ColumnSV further down use AllowingNulls. Each call receives
                                    // a field label and the shared errors list.
                                    newRow_LBLRangeObs["Depth"] = ExtractDoubleNoNulls(serverObs.Depth, "Depth", errors);
                                    newRow_LBLRangeObs["Temperature"] = ExtractDoubleNoNulls(serverObs.Temperature, "Temperature", errors);
                                    newRow_LBLRangeObs["EventID"] = serverObs.EventID;

                                    SetDataRowsDataItemData(ref newRow_RangeObs, loggerData, ApplicationTables.RangeObs, true);

                                    // Time values are stored as their Ticks count rather than as a
                                    // time type; for a TimeSpan of 1.5 ms that is 15000.
                                    // PulseLength and RangeSD below are stored the same way, so
                                    // readers must convert the count back.
                                    newRow_RangeObs["TravelTime"] = serverObs.TravelTime.Ticks;
                                    newRow_RangeObs["TravelTimeValid"] = serverObs.TravelTimeValid;
                                    newRow_RangeObs["SignalLevel"] = ExtractDoubleNoNulls(serverObs.SignalLevel, "SignalLevel", errors);
                                    newRow_RangeObs["SignalNoiseRatio"] = ExtractDoubleNoNulls(serverObs.SignalNoiseRatio, "SignalNoiseRatio", errors);
                                    newRow_RangeObs["Doppler"] = ExtractDoubleNoNulls(serverObs.Doppler, "Doppler", errors);
                                    newRow_RangeObs["PulseLength"] = serverObs.PulseLength.Ticks;
                                    newRow_RangeObs["RangeSD"] = serverObs.RangeSD.Ticks;
                                    // The diagnostics values are assigned directly, without an
                                    // Extract helper, so they never add anything to errors.
                                    newRow_RangeObs["CrossCorrelation"] = serverObs.Diagnostics.CrossCorrelationValue;
                                    newRow_RangeObs["DecibelVoltage"] = serverObs.Diagnostics.AmplitudeValue;
                                    newRow_RangeObs["InterferenceLevel"] = serverObs.Diagnostics.InterferenceLevelValue;
                                    newRow_RangeObs["SurfaceSV"] = ExtractDoubleAllowingNulls(serverObs.SurfaceSV, "SurfaceSV", errors);
                                    newRow_RangeObs["ColumnSV"] = ExtractDoubleAllowingNulls(serverObs.ColumnSV, "ColumnSV", errors);

                                    // The Contains test lets the same code serve a RangeObs table
                                    // with or without this column; the DataRow string indexer
                                    // throws ArgumentException for an unknown column name, which
                                    // would abort the whole write into the inner catch.
                                    if (newRow_RangeObs.Table.Columns.Contains("TimeOfTransmission"))
                                    {
                                        newRow_RangeObs["TimeOfTransmission"] = serverObs.TimeOfTransmission.Ticks;
                                    }

                                    // Note that since the Nodes is in its own table, then there can be multiple rows created.
                                    // Unlike range obs, where a single row contains multiple ranges.
                                    newRow_Node["ObsUID"] = ExtractUIDValueNoNulls(serverObs.ObsUID);
                                    // The Nodes row is tied to its observation only through ObsUID
                                    // and TimeStamp; it gets no SetDataRowsDataItemData call.
                                    newRow_Node["TimeStamp"] = ExtractTimeStampNoNulls(loggerData);

                                    // Initialise to -1 to indicate null database values
                                    newRow_Node["NodeID1"] = -1;
                                    newRow_Node["NodeID1Type"] = -1;
                                    newRow_Node["TAT1"] = -1;
                                    // With a single node, the slot-2 values stay -1. The
                                    // TxAssocUID and RxAssocUID columns are not preset here, so an
                                    // unused slot keeps whatever NewRow gave them.
                                    newRow_Node["NodeID2"] = -1;
                                    newRow_Node["NodeID2Type"] = -1;
                                    newRow_Node["TAT2"] = -1;

                                    // i indexes Nodes from 0 while j is the 1-based column suffix:
                                    // node 0 fills NodeID1, NodeID1Type, TAT1, TxAssocUID1 and
                                    // RxAssocUID1, and node 1 fills the matching slot-2 columns.
                                    for (int i = 0, j = 1; i < serverObs.Nodes.Count; i++, j++)
                                    {
                                        INode node = serverObs.Nodes[i];

                                        // Only the first two nodes (i of 0 and 1) are checked for
                                        // a null NodeID. The message uses the 0-based i, so
                                        // "NodeID0" refers to the NodeID1 column. The event is
                                        // raised only when an alarm manager is set, and the write
                                        // carries on afterwards with that node.
                                        if (i <= 1)
                                        {
                                            if (node == null || node.NodeID == null)
                                            {
                                                string Msg = string.Format("LoggerRepositorys WriteDataSetThread() persistence of LBLRangeObs experienced invalid NodeID{0}", i);
                                                if (m_AlarmEventMgrs != null)
                                                {
                                                    m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, Msg, false));
                                                }
                                            }
                                        }

                                        if (node != null)
                                        {
                                            // Column names are built from j so that the same five
                                            // assignments serve every slot, overwriting the -1
                                            // defaults set above.
                                            string Column = String.Format("NodeID{0}", j.ToString());

                                            // NodeID is stored as a value column and a type column
                                            // through two helpers in their NoNulls form, while the
                                            // Tx and Rx association IDs use the AllowingNulls
                                            // form.
                                            newRow_Node[Column] = ExtractUIDValueNoNulls(node.NodeID);

                                            Column = String.Format("NodeID{0}Type", j.ToString());
                                            newRow_Node[Column] = ExtractUIDTypeNoNulls(node.NodeID);

                                            Column = String.Format("TAT{0}", j.ToString());
                                            // Turnaround time is stored as a Ticks count, like the
                                            // range times.
                                            newRow_Node[Column] = node.TurnAroundTime.Ticks;

                                            Column = String.Format("TxAssocUID{0}", j.ToString());
                                            newRow_Node[Column] = ExtractUIDValueAllowingNulls(node.TxAssocID);

                                            Column = String.Format("RxAssocUID{0}", j.ToString());
                                            newRow_Node[Column] = ExtractUIDValueAllowingNulls(node.RxAssocID);
                                        }
                                    }

                                    // The beacon row is optional: it stays null when the
                                    // observation has no BeaconVectorObs, so no row is added and
                                    // the BeaconVectorObs RowCount does not move.
                                    DataRow newRow_BVOObs = null;
                                    if (serverObs.BeaconVectorObs != null)
                                    {
                                        newRow_BVOObs = appDataTable_BVOObs.DataTableBuffer.NewRow();

                                        // ObsUID is read through .Value directly here, whereas the
                                        // Nodes row goes through ExtractUIDValueNoNulls.
                                        newRow_BVOObs["ObsUID"] = serverObs.ObsUID.Value;
                                        newRow_BVOObs["BvoCrossCorrelation"] = serverObs.BeaconVectorObs.Diagnostics.CrossCorrelationValue;
                                        newRow_BVOObs["BvoDecibelVoltage"] = serverObs.BeaconVectorObs.Diagnostics.AmplitudeValue;
                                        newRow_BVOObs["BvoSignalNoiseRatio"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Diagnostics.SignalToNoiseValue, "BeaconVectorObs.signalNoiseRatio", errors);
                                        newRow_BVOObs["BvoInterferenceLevel"] = serverObs.BeaconVectorObs.Diagnostics.InterferenceLevelValue;
                                        // The vector components Jx, Jy and Jz are stored in the
                                        // columns BvoKx, BvoKy and BvoKz.
                                        newRow_BVOObs["BvoKx"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.Jx, "BeaconVectorObs.Jx", errors);
                                        newRow_BVOObs["BvoKy"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.Jy, "BeaconVectorObs.Jy", errors);
                                        newRow_BVOObs["BvoKz"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.Jz, "BeaconVectorObs.Jz", errors);

                                        // Each axis flag starts false and is copied from
                                        // ValidArray only when the array is long enough: with a
                                        // length of 2, BvoKxValid and BvoKyValid take elements 0
                                        // and 1 and BvoKzValid stays false. The length tests keep
                                        // a short array from throwing IndexOutOfRangeException.
                                        newRow_BVOObs["BvoKxValid"] = false;
                                        newRow_BVOObs["BvoKyValid"] = false;
                                        newRow_BVOObs["BvoKzValid"] = false;
                                        if (serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 1)
                                        {
                                            newRow_BVOObs["BvoKxValid"] = serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[0];
                                        }
                                        if (serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 2)
                                        {
                                            newRow_BVOObs["BvoKyValid"] = serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[1];
                                        }
                                        if (serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 3)
                                        {
                                            newRow_BVOObs["BvoKzValid"] = serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[2];
                                        }

                                        // BvoValid takes JxJyValid, a flag separate from the three
                                        // per-axis flags above.
                                        newRow_BVOObs["BvoValid"] = serverObs.BeaconVectorObs.Vector.JxJyValid;
                                        newRow_BVOObs["BvoFrequencyHz"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.FrequencyHz, "BeaconVectorObs.FrequencyHz", errors);
                                        newRow_BVOObs["BvoQBSum"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.QJSum, "BeaconVectorObs.QBSum", errors);
                                        newRow_BVOObs["BvoGoodSamples"] = serverObs.BeaconVectorObs.Vector.GoodSamples;
                                        newRow_BVOObs["BvoDirectionSD"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.DirectionSD, "BeaconVectorObs.DirectionSD", errors);
                                        newRow_BVOObs["BvoSoundVelocity"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.SoundVelocity, "BeaconVectorObs.SoundVelocity", errors);
                                        newRow_BVOObs["BvoCalibrated"] = serverObs.BeaconVectorObs.Calibrated;
                                    }

                                    // Rows are added only after every column of every row has been
                                    // filled, so the related tables change together once the whole
                                    // observation has converted.
                                    appDataTable_LBLRangeObs.DataTableBuffer.Rows.Add(newRow_LBLRangeObs);
                                    appDataTable_RangeObs.DataTableBuffer.Rows.Add(newRow_RangeObs);
                                    appDataTable_Nodes.DataTableBuffer.Rows.Add(newRow_Node);

                                    if (newRow_BVOObs != null)
                                    {
                                        appDataTable_BVOObs.DataTableBuffer.Rows.Add(newRow_BVOObs);
                                        // RowCount is incremented next to each Rows.Add, so it
                                        // counts the rows added by this path; the beacon count
                                        // moves only when its row exists.
                                        appDataTable_BVOObs.RowCount++;
                                    }

                                    appDataTable_LBLRangeObs.RowCount++;
                                    appDataTable_RangeObs.RowCount++;
                                    appDataTable_Nodes.RowCount++;

                                    // Set only after all adds succeed; an exception before this
                                    // point leaves the flag as it was passed in.
                                    bListDataItemProcessed = true;
                                }
                            }
                            else if (this.RepositoryType == eRepositoryType.SQLite)
                            {
                                // LiveNet mode stores the whole observation object in the primary
                                // table's DataBuffer and touches no RangeObs, Nodes or beacon
                                // data, even though those tables are locked. A null DataBuffer
                                // stores nothing and leaves the flag unchanged.
                                if (appDataTable_LBLRangeObs.DataBuffer != null)
                                {
                                    appDataTable_LBLRangeObs.DataBuffer.Add(serverObs);
                                    appDataTable_LBLRangeObs.RowCount++;

                                    bListDataItemProcessed = true;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // Logged and swallowed so that the locks release normally and the
                            // bounds check still runs; the event ID differs from the outer catch,
                            // so the log shows which of the two sites failed.
                            WindowsEvent.Log(exc, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_LBLRangeObs (1).", 51358);
                        }
                    }

                    // Runs after every lock is released, with whatever the Extract calls
                    // collected, even when the write failed partway through.
                    CheckWhetherToRaiseCheckBoundsAlarm(appDataTable_LBLRangeObs, errors);
                }
            }
            catch (Exception exc)
            {
                // Catches failures outside the locked section, such as in the UID checks, the
                // table lookups, lock entry or the bounds check itself.
                WindowsEvent.Log(exc, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_LBLRangeObs (2).", 51359);
            }

            return bListDataItemProcessed;
        }

        #endregion

        #region WriteDataSetThread_USBLVectorObs

        /// <summary>
        /// Writes a USBLVectorObs as a single row in the USBLVectorObs table, following the same
        /// check, lock, mode and logging steps as the LBL writer but with only one table to lock.
        /// The cast targets the USBLVectorObs class rather than an interface, and the method
        /// returns the incoming flag unless a row or live-buffer entry is added.
        /// </summary>
        private bool WriteDataSetThread_USBLVectorObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            try
            {
                USBLVectorObs serverObs = loggerData.DataItem as USBLVectorObs;
                List<string> errors = new List<string>();

                CheckForInvalidObsUID(serverObs, "WriteDataSetThread_USBLVectorObs", "USBLVectorObs");
                CheckForInvalidSourceUID(serverObs, "WriteDataSetThread_USBLVectorObs", "USBLVectorObs");

                ApplicationDataTable appDataTable = GetApplicationDataTable(ApplicationTables.USBLVectorObs);

                if (appDataTable != null)
                {
                    // Only one lock is needed, so there is no ordering with other tables here.
                    // WriteDataSetThread_USBLRangeObs also locks this table, fourth in its
                    // sequence.
                    using (appDataTable.Lock.EnterWrite(33000))
                    {
                        try
                        {
                            if (this.RepositoryType == eRepositoryType.SQLServer)
                            {
                                if (appDataTable.DataTableBuffer != null)
                                {
                                    // The columns filled here match the USBLVectorObs row that
                                    // WriteDataSetThread_USBLRangeObs builds, so both writers feed
                                    // this table with the same layout and any column change must
                                    // be made in both.
                                    DataRow newRow = appDataTable.DataTableBuffer.NewRow();

                                    SetDataRowsDataItemData(ref newRow, loggerData, ApplicationTables.USBLVectorObs, true);

                                    // Jx, Jy and Jz go to the Kx, Ky and Kz columns, and QJSum
                                    // goes to QBSum further down; the label passed with each value
                                    // names its source property.
                                    newRow["Kx"] = ExtractDoubleNoNulls(serverObs.Jx, "Jx", errors);
                                    newRow["Ky"] = ExtractDoubleNoNulls(serverObs.Jy, "Jy", errors);
                                    newRow["Kz"] = ExtractDoubleNoNulls(serverObs.Jz, "Jz", errors);
                                    // Same guarded copy as the beacon flags: a ValidArray of
                                    // length 1 sets only KxValid and leaves KyValid and KzValid
                                    // false.
                                    newRow["KxValid"] = false;
                                    newRow["KyValid"] = false;
                                    newRow["KzValid"] = false;
                                    if (serverObs.JxJyJz.ValidArray.Length >= 1)
                                    {
                                        newRow["KxValid"] = serverObs.JxJyJz.ValidArray[0];
                                    }
                                    if (serverObs.JxJyJz.ValidArray.Length >= 2)
                                    {
                                        newRow["KyValid"] = serverObs.JxJyJz.ValidArray[1];
                                    }
                                    if (serverObs.JxJyJz.ValidArray.Length >= 3)
                                    {
                                        newRow["KzValid"] = serverObs.JxJyJz.ValidArray[2];
                                    }

                                    newRow["Valid"] = serverObs.JxJyValid;
                                    newRow["FrequencyHz"] = ExtractDoubleNoNulls(serverObs.FrequencyHz, "FrequencyHz", errors);
                                    newRow["QBSum"] = ExtractDoubleNoNulls(serverObs.QJSum, "QJSum", errors);
                                    newRow["GoodSamples"] = serverObs.GoodSamples;
                                    newRow["DirectionSD"] = ExtractDoubleNoNulls(serverObs.DirectionSD, "DirectionSD", errors);

                                    appDataTable.DataTableBuffer.Rows.Add(newRow);
                                    // The count moves only together with a successful Rows.Add,
                                    // because an exception in Add skips this line.
                                    appDataTable.RowCount++;

                                    bListDataItemProcessed = true;
                                }
                            }
                            else if (this.RepositoryType == eRepositoryType.SQLite)
                            {
                                // LiveNet mode appends the observation object itself instead of a
                                // row; a null DataBuffer writes nothing and leaves the flag
                                // unchanged.
                                if (appDataTable.DataBuffer != null)
                                {
                                    appDataTable.DataBuffer.Add(serverObs);
                                    appDataTable.RowCount++;

                                    bListDataItemProcessed = true;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // Logged inside the lock scope so that the lock is released normally
                            // and the bounds check below still runs.
                            WindowsEvent.Log(exc, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_USBLVectorObs (1).", 51356);
                        }
                    }

                    // Runs after the lock is released, with the messages gathered by the
                    // ExtractDouble calls above.
                    CheckWhetherToRaiseCheckBoundsAlarm(appDataTable, errors);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_USBLVectorObs (2).", 51357);
            }

            return bListDataItemProcessed;
        }

        #endregion

        #region WriteDataSetThread_USBLRangeObs

        /// <summary>
        /// Writes an IUSBLRangeObs across five tables: its own USBLRangeObs row, a RangeObs row, a
        /// Nodes row, a USBLVectorObs row from the vector members it also carries, and an optional
        /// BeaconVectorObs row. Locking, mode selection, error collection and logging follow the
        /// LBL writer; the returned flag becomes true only after the rows or the live-buffer entry
        /// are added.
        /// </summary>
        private bool WriteDataSetThread_USBLRangeObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            try
            {
                IUSBLRangeObs serverObs = loggerData.DataItem as IUSBLRangeObs;
                List<string> errors = new List<string>();

                CheckForInvalidObsUID(serverObs, "WriteDataSetThread_USBLRangeObs", "USBLRangeObs");
                CheckForInvalidSourceUID(serverObs, "WriteDataSetThread_USBLRangeObs", "USBLRangeObs");

                // Lock each of the tables individually and in a defined order.
                ApplicationDataTable appDataTable_USBLRangeObs = GetApplicationDataTable(ApplicationTables.USBLRangeObs);
                ApplicationDataTable appDataTable_RangeObs = GetApplicationDataTable(ApplicationTables.RangeObs);
                ApplicationDataTable appDataTable_Nodes = GetApplicationDataTable(ApplicationTables.Nodes);
                // The vector table is the same one WriteDataSetThread_USBLVectorObs writes alone,
                // so USBL range observations add their vector part to it as well.
                ApplicationDataTable appDataTable_Vobs = GetApplicationDataTable(ApplicationTables.USBLVectorObs);
                ApplicationDataTable appDataTable_BVOObs = GetApplicationDataTable(ApplicationTables.BeaconVectorObs);

                if ((appDataTable_USBLRangeObs != null) &&
                    (appDataTable_RangeObs != null) &&
                    (appDataTable_Nodes != null) &&
                    (appDataTable_Vobs != null) &&
                    (appDataTable_BVOObs != null))
                {
                    // Locks are taken in the order USBLRangeObs, RangeObs, Nodes, USBLVectorObs,
                    // BeaconVectorObs; RangeObs, Nodes and BeaconVectorObs keep the same relative
                    // order as in the LBL writer, so the two writers cannot block each other in a
                    // cycle.
                    using (appDataTable_USBLRangeObs.Lock.EnterWrite(33000))
                    using (appDataTable_RangeObs.Lock.EnterWrite(33000))
                    using (appDataTable_Nodes.Lock.EnterWrite(33000))
                    using (appDataTable_Vobs.Lock.EnterWrite(33000))
                    using (appDataTable_BVOObs.Lock.EnterWrite(33000))
                    {
                        try
                        {
                            if (this.RepositoryType == eRepositoryType.SQLServer)
                            {
                                // All five buffers must exist; if any is null nothing is written,
                                // including when only the optional beacon buffer is missing.
                                if ((appDataTable_USBLRangeObs.DataTableBuffer != null) &&
                                    (appDataTable_RangeObs.DataTableBuffer != null) &&
                                    (appDataTable_Vobs.DataTableBuffer != null) &&
                                    (appDataTable_Nodes.DataTableBuffer != null) &&
                                    (appDataTable_BVOObs.DataTableBuffer != null))
                                {
                                    DataRow newRow_USBLRangeObs = appDataTable_USBLRangeObs.DataTableBuffer.NewRow();
                                    DataRow newRow_RangeObs = appDataTable_RangeObs.DataTableBuffer.NewRow();
                                    DataRow newRow_Vobs = appDataTable_Vobs.DataTableBuffer.NewRow();

                                    SetDataRowsDataItemData(ref newRow_USBLRangeObs, loggerData, ApplicationTables.USBLRangeObs, true);

                                    // InternalRoll and InternalPitch use the AllowingNulls form,
                                    // unlike the NoNulls Depth and Temperature of the LBL writer.
                                    newRow_USBLRangeObs["InternalRoll"] = ExtractDoubleAllowingNulls(serverObs.InternalRoll, "InternalRoll", errors);
                                    newRow_USBLRangeObs["InternalPitch"] = ExtractDoubleAllowingNulls(serverObs.InternalPitch, "InternalPitch", errors);
                                    newRow_USBLRangeObs["EventID"] = serverObs.EventID;

                                    SetDataRowsDataItemData(ref newRow_RangeObs, loggerData, ApplicationTables.RangeObs, true);

                                    // The RangeObs columns are filled exactly as in the LBL
                                    // writer, so both observation kinds share one RangeObs layout;
                                    // a change here usually needs the same change there.
                                    newRow_RangeObs["TravelTime"] = serverObs.TravelTime.Ticks;
                                    newRow_RangeObs["TravelTimeValid"] = serverObs.TravelTimeValid;
                                    newRow_RangeObs["SignalLevel"] = ExtractDoubleNoNulls(serverObs.SignalLevel, "SignalLevel", errors);
                                    newRow_RangeObs["SignalNoiseRatio"] = ExtractDoubleNoNulls(serverObs.SignalNoiseRatio, "signalNoiseRatio", errors);
                                    newRow_RangeObs["Doppler"] = ExtractDoubleNoNulls(serverObs.Doppler, "Doppler", errors);
                                    newRow_RangeObs["PulseLength"] = serverObs.PulseLength.Ticks;
                                    newRow_RangeObs["RangeSD"] = serverObs.RangeSD.Ticks;
                                    newRow_RangeObs["CrossCorrelation"] = serverObs.Diagnostics.CrossCorrelationValue;
                                    newRow_RangeObs["DecibelVoltage"] = serverObs.Diagnostics.AmplitudeValue;
                                    newRow_RangeObs["InterferenceLevel"] = serverObs.Diagnostics.InterferenceLevelValue;
                                    newRow_RangeObs["SurfaceSV"] = ExtractDoubleAllowingNulls(serverObs.SurfaceSV, "SurfaceSV", errors);
                                    newRow_RangeObs["ColumnSV"] = ExtractDoubleAllowingNulls(serverObs.ColumnSV, "ColumnSV", errors);
                                    if (newRow_RangeObs.Table.Columns.Contains("TimeOfTransmission"))
                                    {
                                        newRow_RangeObs["TimeOfTransmission"] = serverObs.TimeOfTransmission.Ticks;
                                    }

                                    // Note that since the Nodes is in its own table, then there can be multiple rows created.
                                    // Unlike range obs, where a single row contains multiple ranges.
                                    DataRow newRow_Nodes = appDataTable_Nodes.DataTableBuffer.NewRow();
                                    // As in the LBL writer, this row is linked to its observation
                                    // only through ObsUID and TimeStamp, and the two node slots
                                    // start at -1.
                                    newRow_Nodes["ObsUID"] = ExtractUIDValueNoNulls(serverObs.ObsUID);
                                    newRow_Nodes["TimeStamp"] = ExtractTimeStampNoNulls(loggerData);
                                    // Initialise to -1 to indicate null database values
                                    newRow_Nodes["NodeID1"] = -1;
                                    newRow_Nodes["NodeID1Type"] = -1;
                                    newRow_Nodes["TAT1"] = -1;
                                    newRow_Nodes["NodeID2"] = -1;
                                    newRow_Nodes["NodeID2Type"] = -1;
                                    newRow_Nodes["TAT2"] = -1;

                                    // j is the 1-based column suffix: node 0 fills NodeID1,
                                    // NodeID1Type, TAT1, TxAssocUID1 and RxAssocUID1, and node 1
                                    // fills the slot-2 columns.
                                    for (int i = 0, j = 1; i < serverObs.Nodes.Count; i++, j++)
                                    {
                                        INode node = serverObs.Nodes[i];

                                        // Only nodes 0 and 1 are checked for a null NodeID; the
                                        // 0-based i in the message means "NodeID0" points at
                                        // column NodeID1, and the write continues after the event.
                                        if (i <= 1)
                                        {
                                            if (node == null || node.NodeID == null)
                                            {
                                                string Msg = string.Format("LoggerRepositorys WriteDataSetThread() persistence of USBLRangeObs experienced invalid NodeID{0}", i);
                                                if (m_AlarmEventMgrs != null)
                                                {
                                                    m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, Msg, false));
                                                }
                                            }
                                        }
                                        if (node != null)
                                        {
                                            string Column = String.Format("NodeID{0}", j.ToString());
                                            newRow_Nodes[Column] = ExtractUIDValueNoNulls(node.NodeID);

                                            Column = String.Format("NodeID{0}Type", j.ToString());
                                            newRow_Nodes[Column] = ExtractUIDTypeNoNulls(node.NodeID);

                                            Column = String.Format("TAT{0}", j.ToString());
                                            newRow_Nodes[Column] = node.TurnAroundTime.Ticks;

                                            Column = String.Format("TxAssocUID{0}", j.ToString());
                                            newRow_Nodes[Column] = ExtractUIDValueAllowingNulls(node.TxAssocID);

                                            Column = String.Format("RxAssocUID{0}", j.ToString());
                                            newRow_Nodes[Column] = ExtractUIDValueAllowingNulls(node.RxAssocID);
                                        }
                                    }

                                    // The vector row uses the table name and column mapping of
                                    // WriteDataSetThread_USBLVectorObs, filled from the vector
                                    // members of this range observation.
                                    SetDataRowsDataItemData(ref newRow_Vobs, loggerData, ApplicationTables.USBLVectorObs, true);
                                    newRow_Vobs["Kx"] = ExtractDoubleNoNulls(serverObs.Jx, "Jx", errors);
                                    newRow_Vobs["Ky"] = ExtractDoubleNoNulls(serverObs.Jy, "Jy", errors);
                                    newRow_Vobs["Kz"] = ExtractDoubleNoNulls(serverObs.Jz, "Jz", errors);
                                    newRow_Vobs["KxValid"] = false;
                                    newRow_Vobs["KyValid"] = false;
                                    newRow_Vobs["KzValid"] = false;
                                    // Flags stay false unless ValidArray reaches that index; a
                                    // length of 3 sets all three axis flags from elements 0, 1 and
                                    // 2.
                                    if (serverObs.JxJyJz.ValidArray.Length >= 1)
                                    {
                                        newRow_Vobs["KxValid"] = serverObs.JxJyJz.ValidArray[0];
                                    }
                                    if (serverObs.JxJyJz.ValidArray.Length >= 2)
                                    {
                                        newRow_Vobs["KyValid"] = serverObs.JxJyJz.ValidArray[1];
                                    }
                                    if (serverObs.JxJyJz.ValidArray.Length >= 3)
                                    {
                                        newRow_Vobs["KzValid"] = serverObs.JxJyJz.ValidArray[2];
                                    }
                                    newRow_Vobs["Valid"] = serverObs.JxJyValid;
                                    newRow_Vobs["FrequencyHz"] = ExtractDoubleNoNulls(serverObs.FrequencyHz, "FrequencyHz", errors);
                                    newRow_Vobs["QBSum"] = ExtractDoubleNoNulls(serverObs.QJSum, "QBSum", errors);
                                    newRow_Vobs["GoodSamples"] = serverObs.GoodSamples;
                                    newRow_Vobs["DirectionSD"] = ExtractDoubleNoNulls(serverObs.DirectionSD, "DirectionSD", errors);

                                    // Built only when BeaconVectorObs is present, with the same
                                    // mapping as the LBL writer's beacon row.
                                    DataRow newRow_BVOObs = null;
                                    if (serverObs.BeaconVectorObs != null)
                                    {
                                        newRow_BVOObs = appDataTable_BVOObs.DataTableBuffer.NewRow();

                                        newRow_BVOObs["ObsUID"] = serverObs.ObsUID.Value;
                                        newRow_BVOObs["BvoCrossCorrelation"] = serverObs.BeaconVectorObs.Diagnostics.CrossCorrelationValue;
                                        newRow_BVOObs["BvoDecibelVoltage"] = serverObs.BeaconVectorObs.Diagnostics.AmplitudeValue;
                                        newRow_BVOObs["BvoSignalNoiseRatio"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Diagnostics.SignalToNoiseValue, "BeaconVectorObs.signalNoiseRatio", errors);
                                        newRow_BVOObs["BvoInterferenceLevel"] = serverObs.BeaconVectorObs.Diagnostics.InterferenceLevelValue;
                                        newRow_BVOObs["BvoKx"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.Jx, "BeaconVectorObs.Jx", errors);
                                        newRow_BVOObs["BvoKy"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.Jy, "BeaconVectorObs.Jy", errors);
                                        newRow_BVOObs["BvoKz"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.Jz, "BeaconVectorObs.Jz", errors);

                                        newRow_BVOObs["BvoKxValid"] = false;
                                        newRow_BVOObs["BvoKyValid"] = false;
                                        newRow_BVOObs["BvoKzValid"] = false;
                                        if (serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 1)
                                        {
                                            newRow_BVOObs["BvoKxValid"] = serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[0];
                                        }
                                        if (serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 2)
                                        {
                                            newRow_BVOObs["BvoKyValid"] = serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[1];
                                        }
                                        if (serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 3)
                                        {
                                            newRow_BVOObs["BvoKzValid"] = serverObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[2];
                                        }

                                        newRow_BVOObs["BvoValid"] = serverObs.BeaconVectorObs.Vector.JxJyValid;
                                        newRow_BVOObs["BvoFrequencyHz"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.FrequencyHz, "BeaconVectorObs.FrequencyHz", errors);
                                        newRow_BVOObs["BvoQBSum"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.QJSum, "BeaconVectorObs.QBSum", errors);
                                        newRow_BVOObs["BvoGoodSamples"] = serverObs.BeaconVectorObs.Vector.GoodSamples;
                                        newRow_BVOObs["BvoDirectionSD"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.Vector.DirectionSD, "BeaconVectorObs.DirectionSD", errors);
                                        newRow_BVOObs["BvoSoundVelocity"] = ExtractDoubleNoNulls(serverObs.BeaconVectorObs.SoundVelocity, "BeaconVectorObs.SoundVelocity", errors);
                                        newRow_BVOObs["BvoCalibrated"] = serverObs.BeaconVectorObs.Calibrated;
                                    }

                                    // The rows are added together after all of them are filled;
                                    // the beacon row follows only if it was built.
                                    appDataTable_USBLRangeObs.DataTableBuffer.Rows.Add(newRow_USBLRangeObs);
                                    appDataTable_RangeObs.DataTableBuffer.Rows.Add(newRow_RangeObs);
                                    appDataTable_Nodes.DataTableBuffer.Rows.Add(newRow_Nodes);
                                    appDataTable_Vobs.DataTableBuffer.Rows.Add(newRow_Vobs);

                                    if (newRow_BVOObs != null)
                                    {
                                        appDataTable_BVOObs.DataTableBuffer.Rows.Add(newRow_BVOObs);
                                        appDataTable_BVOObs.RowCount++;
                                    }

                                    // Each RowCount increment pairs with the Rows.Add above it.
                                    appDataTable_USBLRangeObs.RowCount++;
                                    appDataTable_RangeObs.RowCount++;
                                    appDataTable_Nodes.RowCount++;
                                    appDataTable_Vobs.RowCount++;

                                    bListDataItemProcessed = true;
                                }
                            }
                            else if (this.RepositoryType == eRepositoryType.SQLite)
                            {
                                // LiveNet mode stores the whole observation in the USBLRangeObs
                                // DataBuffer only; no RangeObs, Nodes, vector or beacon data is
                                // written.
                                if (appDataTable_USBLRangeObs.DataBuffer != null)
                                {
                                    appDataTable_USBLRangeObs.DataBuffer.Add(serverObs);
                                    appDataTable_USBLRangeObs.RowCount++;

                                    bListDataItemProcessed = true;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // Collects each node's ID in Base64 for the log message, each followed
                            // by ", ", so a trailing separator remains; when serverObs is null the
                            // list stays empty. This loop runs while all five locks are still
                            // held.
                            string nodeIds = "";
                            if (serverObs != null)
                            {
                                for (int i = 0, j = 1; i < serverObs.Nodes.Count; i++, j++)
                                {
                                    nodeIds += serverObs.Nodes[i].NodeID.ValueAsBase64String() + ", ";
                                }
                            }
                            WindowsEvent.Log(exc, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_USBLRangeObs (1). " + nodeIds, 51354);
                        }
                    }

                    // Runs after all five locks are released, with the messages from every
                    // ExtractDouble call made before any failure.
                    CheckWhetherToRaiseCheckBoundsAlarm(appDataTable_USBLRangeObs, errors);
                }
            }
            catch (Exception exc)
            {
                // Catches failures outside the locked section, such as in the UID checks, table
                // lookups, lock entry or the bounds check.
                WindowsEvent.Log(exc, "[LOG]:[WD] Unexpected exception thrown in WriteDataSet when writing a USBLRangeObs (2).", 51355);
            }

            return bListDataItemProcessed;
        }

        #endregion
    }

    #endregion
}
