/*
 * Turns logged observation and event items into rows of WriteData's in-memory table buffers, with
 * one method per item type. Each observation method returns whether the item was taken. Every
 * method follows the same path: cast the wrapped item, run the identifier checks, look up its
 * ApplicationDataTable, and take that table's write lock. It then either fills a DataRow
 * (eBuffered_Direct) or stores the item itself (eBuffered_DataItems), increasing RowCount in step.
 * Extract helpers collect out-of-bounds messages into a list that goes to the bounds-alarm check
 * once the lock is released, and failures are logged to the Windows event log with a
 * method-specific ID instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using IxmebexObservations = Ixmebex.Observations;
using IxmebexEventModel = Ixmebex.EventModel;
using IxmebexUID = Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.NLogger.Repository
{
    /// <summary>
    /// Holds the LoggerRepository write methods those will run on background
    /// threads to avioid impacting the SQL performance
    /// </summary>
    public partial class WriteData : EverlastingMarshalByRefObject, IWriteData, IWriteDataConfig
    {
        /// <summary>
        /// Method to add USBLRangeObsExternalAttitude to the buffered database tasks
        /// </summary>
        /// <param name="loggerData">Holds a Ixmebex.Observations.USBLRangeObsExternalAttitude</param>
        private bool WriteDataSetThread_USBLRangeObsExternalAttitude(IxmebexObservations.ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // The caller's bListDataItemProcessed comes back unchanged unless a row or item is
            // actually buffered, so a value of true passed in stays true even when this call
            // writes nothing.
            try
            {
                // An as-cast gives null instead of throwing for any other item type; the field
                // reads below would then throw inside the try blocks and be logged, so nothing is
                // buffered.
                IxmebexObservations.IUSBLRangeObsExternalAttitude item = loggerData.DataItem as IxmebexObservations.IUSBLRangeObsExternalAttitude;
                // Gathers the extract helpers' messages while the locks are held; it is only read
                // by the bounds-alarm check after every lock is released, so alarm work never
                // lengthens the lock time.
                List<string> exceptionMsgs = new List<string>();

                // Both identifier checks run before any table is looked up or locked, so whatever
                // reporting they do adds nothing to the time the buffers are held.
                CheckForInvalidObsUID(item, "WriteDataSetThread_USBLRangeObsExternalAttitude", "USBLRangeObsExternalAttitude");
                CheckForInvalidSourceUID(item, "WriteDataSetThread_USBLRangeObsExternalAttitude", "USBLRangeObsExternalAttitude");

                // OK - we are trying to make this lock as siplistic as possible by locking all of the data tables at once.
                // This means each part of the write can be performed quickly and success is not then reliant
                // on the load to complete quickly. This is a performance compromise.

                // Don't need a type check here - all of these tables are USBL specific

                ApplicationDataTable externalAttitudeTable = GetApplicationDataTable(ApplicationTables.USBLRangeObsExternalAttitude);
                // One observation is spread over six tables: USBL, ranges, nodes, USBL vector and
                // the optional beacon vector, plus the external attitude table fetched just above.
                ApplicationDataTable usblTable = GetApplicationDataTable(ApplicationTables.USBLRangeObs);
                ApplicationDataTable rangesTable = GetApplicationDataTable(ApplicationTables.RangeObs);
                ApplicationDataTable nodesTable = GetApplicationDataTable(ApplicationTables.Nodes);
                ApplicationDataTable vectorTable = GetApplicationDataTable(ApplicationTables.USBLVectorObs);
                ApplicationDataTable beaconVectorTable = GetApplicationDataTable(ApplicationTables.BeaconVectorObs);

                // If any of the six lookups returns null, the observation is dropped without
                // logging and the method returns the flag it was given.
                if (
                    (externalAttitudeTable != null) &&
                    (usblTable != null) &&
                    (rangesTable != null) &&
                    (nodesTable != null) &&
                    (vectorTable != null) &&
                    (beaconVectorTable != null)
                    )
                {
                    // Lock the buffer for the shortest time possible to limit buffer overflows
                    using (externalAttitudeTable.Lock.EnterWrite(33000))
                    using (usblTable.Lock.EnterWrite(33000))
                    using (rangesTable.Lock.EnterWrite(33000))
                    using (nodesTable.Lock.EnterWrite(33000))
                    using (vectorTable.Lock.EnterWrite(33000))
                    using (beaconVectorTable.Lock.EnterWrite(33000))
                    {
                        // The six write locks above are always taken in the same order: external
                        // attitude, USBL, ranges, nodes, vector, then beacon vector. Any other
                        // code that holds several of these tables at once needs the same order, or
                        // two threads could each wait on a lock the other holds. The using
                        // statements release them in reverse order even when the catch below logs
                        // an exception.
                        try // Lock in try block so a throw will never leave a permanent lock
                        {
                            // Double check the buffers are allocated - this protects against an intervening close
                            // Exacerbate by use of lock to avoid calling Dispose() and allow buffering to continue
                            if (
                                (RepositoryType == eRepositoryType.SQLServer) &&
                                (externalAttitudeTable.DataTableBuffer != null) &&
                                (usblTable.DataTableBuffer != null) &&
                                (rangesTable.DataTableBuffer != null) &&
                                (vectorTable.DataTableBuffer != null) &&
                                (nodesTable.DataTableBuffer != null) &&
                                (beaconVectorTable.DataTableBuffer != null)
                                )
                            {
                                // Make sure we can write to the buffer
                                DataRow externalAttitudeSqlRow = externalAttitudeTable.DataTableBuffer.NewRow();
                                // Rows made by NewRow stay detached until Rows.Add, so a throw
                                // while their fields are being filled leaves these tables
                                // unchanged; these four are added together near the end of the
                                // block.
                                DataRow usblSqlRow = usblTable.DataTableBuffer.NewRow();
                                DataRow rangesSqlRow = rangesTable.DataTableBuffer.NewRow();
                                DataRow vectorSqlRow = vectorTable.DataTableBuffer.NewRow();

                                // Do the writes - start with the ExternalAtitude table
                                SetDataRowsDataItemData(ref externalAttitudeSqlRow, loggerData, ApplicationTables.USBLRangeObsExternalAttitude, true);

                                // AttitudeType is stored as its byte value, so the column holds
                                // the enum's numeric code and not its name.
                                externalAttitudeSqlRow["AttitudeType"] = (byte)item.AttitudeType;
                                externalAttitudeSqlRow["INSTime"] = item.INSTime;
                                // Columns that only some table schemas have are probed with
                                // Columns.Contains, so a buffer without the attitude source
                                // columns still accepts the row; the UID and its type are written
                                // together or not at all.
                                if (externalAttitudeSqlRow.Table.Columns.Contains("AttitudeSrcUIDType") == true)
                                {
                                    externalAttitudeSqlRow["AttitudeSrcUID"] = ExtractUIDValueAllowingNulls(item.AttitudeSrcUID);
                                    externalAttitudeSqlRow["AttitudeSrcUIDType"] = ExtractUIDTypeAllowingNulls(item.AttitudeSrcUID);
                                }

                                // Now the USBL table
                                SetDataRowsDataItemData(ref usblSqlRow, loggerData, ApplicationTables.USBLRangeObs, true);

                                // The USBL, range and vector fields are read through this cast of
                                // the same item to the concrete USBLRangeObs class; an item whose
                                // runtime type is not USBLRangeObs or derived from it throws
                                // InvalidCastException here, which the inner catch logs.
                                IxmebexObservations.USBLRangeObs usblObs = (IxmebexObservations.USBLRangeObs)item;
                                usblSqlRow["InternalRoll"] = ExtractDoubleAllowingNulls(usblObs.InternalRoll, "InternalRoll", exceptionMsgs);
                                usblSqlRow["InternalPitch"] = ExtractDoubleAllowingNulls(usblObs.InternalPitch, "InternalPitch", exceptionMsgs);
                                usblSqlRow["EventID"] = usblObs.EventID;

                                // Now the ranges table
                                SetDataRowsDataItemData(ref rangesSqlRow, loggerData, ApplicationTables.RangeObs, true);

                                // Each .Ticks value is stored as a count of 100-nanosecond units;
                                // a TimeSpan of 0.5 s, for example, is written as 5,000,000.
                                rangesSqlRow["TravelTime"] = usblObs.TravelTime.Ticks;
                                rangesSqlRow["TravelTimeValid"] = usblObs.TravelTimeValid;
                                // The second argument names the field for the extract helper's
                                // entries in exceptionMsgs, so a failed check can be traced to
                                // SignalLevel, Doppler and so on.
                                rangesSqlRow["SignalLevel"] = ExtractDoubleAllowingNulls(usblObs.SignalLevel, "SignalLevel", exceptionMsgs);
                                rangesSqlRow["SignalNoiseRatio"] = ExtractDoubleAllowingNulls(usblObs.SignalNoiseRatio, "SignalNoiseRatio", exceptionMsgs);
                                rangesSqlRow["Doppler"] = ExtractDoubleAllowingNulls(usblObs.Doppler, "Doppler", exceptionMsgs);
                                rangesSqlRow["PulseLength"] = usblObs.PulseLength.Ticks;
                                rangesSqlRow["RangeSD"] = usblObs.RangeSD.Ticks;
                                // Diagnostics values are copied without an extract helper, so they
                                // are not bounds-checked and add nothing to exceptionMsgs.
                                rangesSqlRow["CrossCorrelation"] = usblObs.Diagnostics.CrossCorrelationValue;
                                rangesSqlRow["DecibelVoltage"] = usblObs.Diagnostics.AmplitudeValue;
                                rangesSqlRow["InterferenceLevel"] = usblObs.Diagnostics.InterferenceLevelValue;
                                rangesSqlRow["SurfaceSV"] = ExtractDoubleAllowingNulls(usblObs.SurfaceSV, "SurfaceSV", exceptionMsgs);
                                rangesSqlRow["ColumnSV"] = ExtractDoubleAllowingNulls(usblObs.ColumnSV, "ColumnSV", exceptionMsgs);
                                // Same schema probe as for the attitude source columns: the
                                // transmission time is only written when the ranges buffer has
                                // that column.
                                if (rangesSqlRow.Table.Columns.Contains("TimeOfTransmission") == true)
                                {
                                    rangesSqlRow["TimeOfTransmission"] = usblObs.TimeOfTransmission.Ticks;
                                }

                                // Now the nodes table - default to invalid values
                                DataRow nodesSqlRow = nodesTable.DataTableBuffer.NewRow();
                                // The nodes row gets its observation UID and timestamp here
                                // directly, through the no-null helpers, and not through
                                // SetDataRowsDataItemData as the other rows do.
                                nodesSqlRow["ObsUID"] = ExtractUIDValueNoNulls(item.ObsUID);
                                nodesSqlRow["TimeStamp"] = ExtractTimeStampNoNulls(loggerData);
                                // Both node slots start at -1, so a slot with no matching node
                                // keeps -1 for ID, type and turn-around time; an observation with
                                // one node fills NodeID1, NodeID1Type and TAT1 and leaves the
                                // slot-2 columns at -1. TxAssocUID and RxAssocUID get no default.
                                nodesSqlRow["NodeID1"] = -1;
                                nodesSqlRow["NodeID1Type"] = -1;
                                nodesSqlRow["TAT1"] = -1;
                                nodesSqlRow["NodeID2"] = -1;
                                nodesSqlRow["NodeID2Type"] = -1;
                                nodesSqlRow["TAT2"] = -1;

                                // nodeNumber runs one ahead of the zero-based nodeIndex and forms
                                // the column suffix: index 0 writes the slot-1 columns, index 1
                                // the slot-2 columns.
                                int nodeNumber = 1;
                                for (int nodeIndex = 0; nodeIndex < usblObs.Nodes.Count; nodeIndex++, nodeNumber++)
                                {
                                    IxmebexObservations.INode node = usblObs.Nodes[nodeIndex];
                                    // Only the first two nodes are checked for a missing NodeID.
                                    // The event text uses the zero-based index, so a missing ID in
                                    // the first node is reported as NodeID0 although its column is
                                    // NodeID1. The event is raised while all six write locks are
                                    // still held.
                                    if ((nodeIndex <= 1) && ((node == null) || (node.NodeID == null)))
                                    {
                                        string eventMsg = string.Format("LoggerRepositorys WriteDataSetThread() persistence of USBLRangeObs experienced invalid NodeID{0}", nodeIndex);
                                        // With no alarm manager set the missing ID goes
                                        // unreported, but the node is still written below.
                                        if (m_AlarmEventMgrs != null)
                                        {
                                            m_AlarmEventMgrs.RaiseEvent(new IxmebexEventModel.Event((IxmebexUID.BaseUID)null, (IxmebexUID.ReferenceFrameUID)null, (IxmebexUID.AssociationUID)null, IxmebexEventModel.eEventType.Debug, eventMsg, false));
                                        }
                                    }

                                    if (node != null)
                                    {
                                        // Column names are built from the slot number: nodeNumber
                                        // 2 gives NodeID2, NodeID2Type, TAT2, TxAssocUID2 and
                                        // RxAssocUID2. The node ID uses the no-null helpers while
                                        // the association IDs allow nulls.
                                        string columnName = string.Format("NodeID{0}", nodeNumber.ToString());
                                        nodesSqlRow[columnName] = ExtractUIDValueNoNulls(node.NodeID);
                                        columnName = string.Format("NodeID{0}Type", nodeNumber.ToString());
                                        nodesSqlRow[columnName] = ExtractUIDTypeNoNulls(node.NodeID);
                                        columnName = string.Format("TAT{0}", nodeNumber.ToString());
                                        nodesSqlRow[columnName] = node.TurnAroundTime.Ticks;
                                        columnName = string.Format("TxAssocUID{0}", nodeNumber.ToString());
                                        nodesSqlRow[columnName] = ExtractUIDValueAllowingNulls(node.TxAssocID);
                                        columnName = string.Format("RxAssocUID{0}", nodeNumber.ToString());
                                        nodesSqlRow[columnName] = ExtractUIDValueAllowingNulls(node.RxAssocID);
                                    }
                                }

                                // The nodes row is added and counted together with the other
                                // rows once every field has been set.

                                // Now the vector table
                                SetDataRowsDataItemData(ref vectorSqlRow, loggerData, ApplicationTables.USBLVectorObs, true);

                                // The Kx, Ky and Kz columns take the item's Jx, Jy and Jz values.
                                // The main vector uses the no-null extract helpers, unlike the
                                // null-allowing ones used for the range and USBL fields.
                                vectorSqlRow["Kx"] = ExtractDoubleNoNulls(usblObs.Jx, "Jx", exceptionMsgs);
                                vectorSqlRow["Ky"] = ExtractDoubleNoNulls(usblObs.Jy, "Jy", exceptionMsgs);
                                vectorSqlRow["Kz"] = ExtractDoubleNoNulls(usblObs.Jz, "Jz", exceptionMsgs);
                                // The per-axis flags default to false and are only overwritten for
                                // entries ValidArray actually has. With a two-element array,
                                // KxValid and KyValid come from indices 0 and 1 and KzValid stays
                                // false; an empty array leaves all three false.
                                vectorSqlRow["KxValid"] = false;
                                vectorSqlRow["KyValid"] = false;
                                vectorSqlRow["KzValid"] = false;
                                if (usblObs.JxJyJz.ValidArray.Length >= 1)
                                {
                                    vectorSqlRow["KxValid"] = usblObs.JxJyJz.ValidArray[0];
                                }
                                if (usblObs.JxJyJz.ValidArray.Length >= 2)
                                {
                                    vectorSqlRow["KyValid"] = usblObs.JxJyJz.ValidArray[1];
                                }
                                if (usblObs.JxJyJz.ValidArray.Length >= 3)
                                {
                                    vectorSqlRow["KzValid"] = usblObs.JxJyJz.ValidArray[2];
                                }
                                // Valid takes the item's combined JxJyValid flag, which is kept
                                // apart from the per-axis flags above.
                                vectorSqlRow["Valid"] = usblObs.JxJyValid;
                                vectorSqlRow["FrequencyHz"] = ExtractDoubleNoNulls(usblObs.FrequencyHz, "FrequencyHz", exceptionMsgs);
                                vectorSqlRow["QBSum"] = ExtractDoubleNoNulls(usblObs.QJSum, "QJSum", exceptionMsgs);
                                vectorSqlRow["GoodSamples"] = usblObs.GoodSamples;
                                vectorSqlRow["DirectionSD"] = ExtractDoubleNoNulls(usblObs.DirectionSD, "DirectionSD", exceptionMsgs);

                                // Finally the optional beacon vector table
                                DataRow beaconVectorSqlRow = null;
                                // The beacon vector row is built only when BeaconVectorObs is
                                // present; otherwise beaconVectorSqlRow stays null and that table
                                // gets no row and no count.
                                if (usblObs.BeaconVectorObs != null)
                                {
                                    beaconVectorSqlRow = beaconVectorTable.DataTableBuffer.NewRow();
                                    // ObsUID is read by casting to BaseUID and taking Value
                                    // directly, not through the extract helpers used for the other
                                    // tables.
                                    beaconVectorSqlRow["ObsUID"] = ((IxmebexUID.BaseUID)item.ObsUID).Value;
                                    beaconVectorSqlRow["BvoCrossCorrelation"] = usblObs.BeaconVectorObs.Diagnostics.CrossCorrelationValue;
                                    beaconVectorSqlRow["BvoDecibelVoltage"] = usblObs.BeaconVectorObs.Diagnostics.AmplitudeValue;
                                    // Every beacon vector double goes through the null-allowing
                                    // helper, and its label starts with BeaconVectorObs, so its
                                    // entries in exceptionMsgs can be told apart from the main
                                    // vector's.
                                    beaconVectorSqlRow["BvoSignalNoiseRatio"] = ExtractDoubleAllowingNulls(usblObs.BeaconVectorObs.Diagnostics.SignalToNoiseValue, "BeaconVectorObs.signalNoiseRatio", exceptionMsgs);
                                    beaconVectorSqlRow["BvoInterferenceLevel"] = usblObs.BeaconVectorObs.Diagnostics.InterferenceLevelValue;
                                    beaconVectorSqlRow["BvoKx"] = ExtractDoubleAllowingNulls(usblObs.BeaconVectorObs.Vector.Jx, "BeaconVectorObs.Jx", exceptionMsgs);
                                    beaconVectorSqlRow["BvoKy"] = ExtractDoubleAllowingNulls(usblObs.BeaconVectorObs.Vector.Jy, "BeaconVectorObs.Jy", exceptionMsgs);
                                    beaconVectorSqlRow["BvoKz"] = ExtractDoubleAllowingNulls(usblObs.BeaconVectorObs.Vector.Jz, "BeaconVectorObs.Jz", exceptionMsgs);
                                    // Same defaulting as the main vector: each axis flag stays
                                    // false unless the beacon's ValidArray has an entry for it.
                                    beaconVectorSqlRow["BvoKxValid"] = false;
                                    beaconVectorSqlRow["BvoKyValid"] = false;
                                    beaconVectorSqlRow["BvoKzValid"] = false;
                                    if (usblObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 1)
                                    {
                                        beaconVectorSqlRow["BvoKxValid"] = usblObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[0];
                                    }
                                    if (usblObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 2)
                                    {
                                        beaconVectorSqlRow["BvoKyValid"] = usblObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[1];
                                    }
                                    if (usblObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 3)
                                    {
                                        beaconVectorSqlRow["BvoKzValid"] = usblObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[2];
                                    }
                                    beaconVectorSqlRow["BvoValid"] = usblObs.BeaconVectorObs.Vector.JxJyValid;
                                    beaconVectorSqlRow["BvoFrequencyHz"] = ExtractDoubleAllowingNulls(usblObs.BeaconVectorObs.Vector.FrequencyHz, "BeaconVectorObs.FrequencyHz", exceptionMsgs);
                                    beaconVectorSqlRow["BvoQBSum"] = ExtractDoubleAllowingNulls(usblObs.BeaconVectorObs.Vector.QJSum, "BeaconVectorObs.QBSum", exceptionMsgs);
                                    beaconVectorSqlRow["BvoGoodSamples"] = usblObs.BeaconVectorObs.Vector.GoodSamples;
                                    beaconVectorSqlRow["BvoDirectionSD"] = ExtractDoubleAllowingNulls(usblObs.BeaconVectorObs.Vector.DirectionSD, "BeaconVectorObs.DirectionSD", exceptionMsgs);
                                    beaconVectorSqlRow["BvoSoundVelocity"] = ExtractDoubleAllowingNulls(usblObs.BeaconVectorObs.SoundVelocity, "BeaconVectorObs.SoundVelocity", exceptionMsgs);
                                    beaconVectorSqlRow["BvoCalibrated"] = usblObs.BeaconVectorObs.Calibrated;
                                }

                                // The rows are added only after every field has been set, so
                                // until this point no table has been changed.
                                nodesTable.DataTableBuffer.Rows.Add(nodesSqlRow);
                                // RowCount is raised together with every Rows.Add or
                                // DataBuffer.Add on the same table and always inside that table's
                                // write lock, keeping the count and the buffer in step.
                                nodesTable.RowCount++;
                                externalAttitudeTable.DataTableBuffer.Rows.Add(externalAttitudeSqlRow);
                                usblTable.DataTableBuffer.Rows.Add(usblSqlRow);
                                rangesTable.DataTableBuffer.Rows.Add(rangesSqlRow);
                                vectorTable.DataTableBuffer.Rows.Add(vectorSqlRow);
                                if (beaconVectorSqlRow != null)
                                {
                                    beaconVectorTable.DataTableBuffer.Rows.Add(beaconVectorSqlRow);
                                    beaconVectorTable.RowCount++;
                                }

                                // Counts for the four always-written tables rise only after all
                                // their rows have been added.
                                externalAttitudeTable.RowCount++;
                                usblTable.RowCount++;
                                rangesTable.RowCount++;
                                vectorTable.RowCount++;

                                // Set only once every row is in place; a throw anywhere above
                                // skips it and the caller's flag comes back unchanged.
                                bListDataItemProcessed = true;
                            }
                            else if ((RepositoryType == eRepositoryType.SQLite) && (externalAttitudeTable.DataBuffer != null))
                            {
                                // In item mode the whole observation goes into the external
                                // attitude table's DataBuffer as one item, and only that table's
                                // RowCount grows; the other five tables are locked but untouched.
                                // If neither mode matches, or the buffer that mode needs is null,
                                // nothing is stored.
                                externalAttitudeTable.DataBuffer.Add(item);
                                externalAttitudeTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while the locks are held is logged with ID 51724 and
                            // swallowed. The using statements still release the locks, and the
                            // bounds check below still runs with whatever messages were collected.
                            WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_USBLRangeObsExternalAttitude (1).", 51724);
                        }
                    }

                    // Runs after all six locks are released. exceptionMsgs can hold entries even
                    // when no row was added, for example when some values failed their checks
                    // before a later step threw.
                    CheckWhetherToRaiseCheckBoundsAlarm(externalAttitudeTable, exceptionMsgs);
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the locked section, such as the identifier checks or
                // table lookups, under its own ID 51725 so the two levels can be told apart in the
                // log.
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_USBLRangeObsExternalAttitude (2).", 51725);
            }

            return bListDataItemProcessed;
        }

        /// <summary>
        /// Method to add NavigationQualityObs to the buffered database tasks
        /// </summary>
        /// <param name="loggerData">Holds a Ixmebex.Observations.NavigationQualityObs</param>
        private bool WriteDataSetThread_NavigationQualityObs(IxmebexObservations.ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Same pattern as the USBL writer but for one table: a single write lock, one row of
            // ten nullable doubles, then the bounds check after release.
            try
            {
                IxmebexObservations.INavigationQualityObs item = loggerData.DataItem as IxmebexObservations.INavigationQualityObs;
                List<string> exceptionMsgs = new List<string>();

                CheckForInvalidObsUID(item, "WriteDataSetThread_NavigationQualityObs", "NavigationQualityObs");
                CheckForInvalidSourceUID(item, "WriteDataSetThread_NavigationQualityObs", "NavigationQualityObs");

                ApplicationDataTable navQualityTable = GetApplicationDataTable(ApplicationTables.NavigationQualityObs);
                if (navQualityTable != null)
                {
                    // Lock the buffer for the shortest time possible to limit buffer overflows
                    using (navQualityTable.Lock.EnterWrite(33000))
                    {
                        try // Lock in try block so a throw will never leave a permanent lock
                        {
                            // eBuffered_Direct builds a DataRow and eBuffered_DataItems stores the
                            // item itself. Any other repository type, or a null buffer for the
                            // chosen mode, writes nothing and leaves the flag as passed.
                            if ((RepositoryType == eRepositoryType.SQLServer) && (navQualityTable.DataTableBuffer != null))
                            {
                                DataRow sqlRow = navQualityTable.DataTableBuffer.NewRow();
                                SetDataRowsDataItemData(ref sqlRow, loggerData, ApplicationTables.NavigationQualityObs, true);

                                // Every value goes through the null-allowing helper, so the row is
                                // filled even when some fields have no value, with any failed
                                // check recorded in exceptionMsgs.
                                sqlRow["PositionErrorMajor"] = ExtractDoubleAllowingNulls(item.PositionErrorMajor, "PositionErrorMajor", exceptionMsgs);
                                sqlRow["PositionErrorMinor"] = ExtractDoubleAllowingNulls(item.PositionErrorMinor, "PositionErrorMinor", exceptionMsgs);
                                sqlRow["PositionErrorDirectionMajor"] = ExtractDoubleAllowingNulls(item.PositionErrorDirectionMajor, "PositionErrorDirectionMajor", exceptionMsgs);
                                sqlRow["NorthLevelError"] = ExtractDoubleAllowingNulls(item.NorthLevelError, "NorthLevelError", exceptionMsgs);
                                sqlRow["EastLevelError"] = ExtractDoubleAllowingNulls(item.EastLevelError, "EastLevelError", exceptionMsgs);
                                sqlRow["HeadingError"] = ExtractDoubleAllowingNulls(item.HeadingError, "HeadingError", exceptionMsgs);
                                sqlRow["VelocityErrorMajor"] = ExtractDoubleAllowingNulls(item.VelocityErrorMajor, "VelocityErrorMajor", exceptionMsgs);
                                sqlRow["VelocityErrorMinor"] = ExtractDoubleAllowingNulls(item.VelocityErrorMinor, "VelocityErrorMinor", exceptionMsgs);
                                sqlRow["VelocityErrorDirectionMajor"] = ExtractDoubleAllowingNulls(item.VelocityErrorDirectionMajor, "VelocityErrorDirectionMajor", exceptionMsgs);
                                sqlRow["VelocityDownError"] = ExtractDoubleAllowingNulls(item.VelocityDownError, "VelocityDownError", exceptionMsgs);

                                // The row is added only after all ten fields are set, so a throw
                                // in any extract leaves the table and its RowCount unchanged.
                                navQualityTable.DataTableBuffer.Rows.Add(sqlRow);
                                navQualityTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if ((RepositoryType == eRepositoryType.SQLite) && (navQualityTable.DataBuffer != null))
                            {
                                navQualityTable.DataBuffer.Add(item);
                                navQualityTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_NavigationQualityObs (1).", 51693);
                        }
                    }

                    // Runs after the lock is released, using the messages gathered while filling
                    // the row; in item mode the list is empty because nothing was extracted.
                    CheckWhetherToRaiseCheckBoundsAlarm(navQualityTable, exceptionMsgs);
                }
            }
            catch (Exception ex)
            {
                // Outer failures such as the identifier checks or table lookup are logged under ID
                // 51694, separate from the in-lock ID 51693.
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_NavigationQualityObs (2).", 51694);
            }

            return bListDataItemProcessed;
        }

        /// <summary>
        /// Method to add DXMatrixObs to the buffered database tasks
        /// </summary>
        /// <param name="loggerData">Holds a Ixmebex.Observations.DXMatrixObs</param>
        private bool WriteDataSetThread_DXMatrixObs(IxmebexObservations.ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Same single-table pattern as the navigation quality writer, here for the six gyro
            // and accelerometer bias values.
            try
            {
                IxmebexObservations.IDXMatrixObs item = loggerData.DataItem as IxmebexObservations.IDXMatrixObs;
                List<string> exceptionMsgs = new List<string>();

                CheckForInvalidObsUID(item, "WriteDataSetThread_DXMatrixObs", "DXMatrixObs");
                CheckForInvalidSourceUID(item, "WriteDataSetThread_DXMatrixObs", "DXMatrixObs");

                ApplicationDataTable dxMatrixTable = GetApplicationDataTable(ApplicationTables.DXMatrixObs);
                if (dxMatrixTable != null)
                {
                    // Lock the buffer for the shortest time possible to limit buffer overflows
                    using (dxMatrixTable.Lock.EnterWrite(33000))
                    {
                        try // Lock in try block so a throw will never leave a permanent lock
                        {
                            // Mode dispatch as in the other writers; neither branch matching
                            // leaves bListDataItemProcessed as passed.
                            if ((RepositoryType == eRepositoryType.SQLServer) && (dxMatrixTable.DataTableBuffer != null))
                            {
                                DataRow sqlRow = dxMatrixTable.DataTableBuffer.NewRow();
                                SetDataRowsDataItemData(ref sqlRow, loggerData, ApplicationTables.DXMatrixObs, true);

                                // Each bias goes through the null-allowing helper under its own
                                // label, so failed checks are listed per axis in exceptionMsgs.
                                sqlRow["BiasGyroX"] = ExtractDoubleAllowingNulls(item.BiasGyroX, "BiasGyroX", exceptionMsgs);
                                sqlRow["BiasGyroY"] = ExtractDoubleAllowingNulls(item.BiasGyroY, "BiasGyroY", exceptionMsgs);
                                sqlRow["BiasGyroZ"] = ExtractDoubleAllowingNulls(item.BiasGyroZ, "BiasGyroZ", exceptionMsgs);
                                sqlRow["BiasAccelX"] = ExtractDoubleAllowingNulls(item.BiasAccelX, "BiasAccelX", exceptionMsgs);
                                sqlRow["BiasAccelY"] = ExtractDoubleAllowingNulls(item.BiasAccelY, "BiasAccelY", exceptionMsgs);
                                sqlRow["BiasAccelZ"] = ExtractDoubleAllowingNulls(item.BiasAccelZ, "BiasAccelZ", exceptionMsgs);

                                // Added and counted only after all six bias fields are set.
                                dxMatrixTable.DataTableBuffer.Rows.Add(sqlRow);
                                dxMatrixTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if ((RepositoryType == eRepositoryType.SQLite) && (dxMatrixTable.DataBuffer != null))
                            {
                                dxMatrixTable.DataBuffer.Add(item);
                                dxMatrixTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_DXMatrixObs (1).", 51726);
                        }
                    }

                    // Bounds check after the lock is released, as in the other observation
                    // writers.
                    CheckWhetherToRaiseCheckBoundsAlarm(dxMatrixTable, exceptionMsgs);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_DXMatrixObs (2).", 51730);
            }

            return bListDataItemProcessed;
        }

        /// <summary>
        /// Method to add MUSBLObs to the buffered database tasks
        /// </summary>
        /// <param name="loggerData">Holds a Ixmebex.Observations.MUSBLObs</param>
        private bool WriteDataSetThread_MUSBLObs(IxmebexObservations.ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Same single-table pattern, except that no value goes through an extract helper, so
            // there is no exceptionMsgs list and no bounds-alarm check afterwards.
            try
            {
                IxmebexObservations.IMUSBLObs item = loggerData.DataItem as IxmebexObservations.IMUSBLObs;

                CheckForInvalidObsUID(item, "WriteDataSetThread_MUSBLObs", "MUSBLObs");
                CheckForInvalidSourceUID(item, "WriteDataSetThread_MUSBLObs", "MUSBLObs");

                ApplicationDataTable musblTable = GetApplicationDataTable(ApplicationTables.MUSBLObs);
                if (musblTable != null)
                {
                    // Lock the buffer for the shortest time possible to limit buffer overflows
                    using (musblTable.Lock.EnterWrite(33000))
                    {
                        try // Lock in try block so a throw will never leave a permanent lock
                        {
                            if ((RepositoryType == eRepositoryType.SQLServer) && (musblTable.DataTableBuffer != null))
                            {
                                DataRow sqlRow = musblTable.DataTableBuffer.NewRow();
                                SetDataRowsDataItemData(ref sqlRow, loggerData, ApplicationTables.MUSBLObs, true);

                                // BeaconAddr, RejectAcoustic and RejectCode are copied as they
                                // are, with no bounds checks.
                                sqlRow["BeaconAddr"] = item.BeaconAddr;
                                sqlRow["RejectAcoustic"] = item.RejectAcoustic;
                                sqlRow["RejectCode"] = item.RejectCode;

                                musblTable.DataTableBuffer.Rows.Add(sqlRow);
                                musblTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if ((RepositoryType == eRepositoryType.SQLite) && (musblTable.DataBuffer != null))
                            {
                                musblTable.DataBuffer.Add(item);
                                musblTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_MUSBLObs (1).", 51727);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_MUSBLObs (2).", 51731);
            }

            return bListDataItemProcessed;
        }

        /// <summary>
        /// Method to add BatteryObs to the buffered database tasks
        /// </summary>
        /// <param name="loggerData">Holds a Ixmebex.Observations.BatteryObs</param>
        private bool WriteDataSetThread_BatteryObs(IxmebexObservations.ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Same single-table pattern as the other observation writers, for battery readings.
            try
            {
                IxmebexObservations.IBatteryObs item = loggerData.DataItem as IxmebexObservations.IBatteryObs;
                List<string> exceptionMsgs = new List<string>();

                CheckForInvalidObsUID(item, "WriteDataSetThread_BatteryObs", "BatteryObs");
                CheckForInvalidSourceUID(item, "WriteDataSetThread_BatteryObs", "BatteryObs");

                ApplicationDataTable batteryTable = GetApplicationDataTable(ApplicationTables.BatteryObs);
                if (batteryTable != null)
                {
                    // Lock the buffer for the shortest time possible to limit buffer overflows
                    using (batteryTable.Lock.EnterWrite(33000))
                    {
                        try // Lock in try block so a throw will never leave a permanent lock
                        {
                            if ((RepositoryType == eRepositoryType.SQLServer) && (batteryTable.DataTableBuffer != null))
                            {
                                DataRow sqlRow = batteryTable.DataTableBuffer.NewRow();
                                SetDataRowsDataItemData(ref sqlRow, loggerData, ApplicationTables.BatteryObs, true);

                                // Only Voltage is bounds-checked; Count and both validity flags
                                // are copied as they are. The flags are stored beside the values
                                // and do not gate them, so a voltage marked invalid is still
                                // written.
                                sqlRow["Voltage"] = ExtractDoubleAllowingNulls(item.Voltage, "Voltage", exceptionMsgs);
                                sqlRow["Count"] = item.Count;
                                sqlRow["VoltageValid"] = item.VoltageValid;
                                sqlRow["CountValid"] = item.CountValid;

                                batteryTable.DataTableBuffer.Rows.Add(sqlRow);
                                batteryTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if ((RepositoryType == eRepositoryType.SQLite) && (batteryTable.DataBuffer != null))
                            {
                                batteryTable.DataBuffer.Add(item);
                                batteryTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_BatteryObs (1).", 51728);
                        }
                    }

                    // Bounds check after release; it can only see messages about Voltage, the one
                    // extracted value.
                    CheckWhetherToRaiseCheckBoundsAlarm(batteryTable, exceptionMsgs);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_BatteryObs (2).", 51732);
            }

            return bListDataItemProcessed;
        }

        /// <summary>
        /// Method to add WaterCurrentObs to the buffered database tasks
        /// </summary>
        /// <param name="loggerData">Holds a Ixmebex.Observations.WaterCurrentObs</param>
        private bool WriteDataSetThread_WaterCurrentObs(IxmebexObservations.ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Same single-table pattern, for one water current reading with up to three current
            // samples.
            try
            {
                IxmebexObservations.IWaterCurrentObs item = loggerData.DataItem as IxmebexObservations.IWaterCurrentObs;
                List<string> exceptionMsgs = new List<string>();

                CheckForInvalidObsUID(item, "WriteDataSetThread_WaterCurrentObs", "WaterCurrentObs");
                CheckForInvalidSourceUID(item, "WriteDataSetThread_WaterCurrentObs", "WaterCurrentObs");

                ApplicationDataTable waterCurrentTable = GetApplicationDataTable(ApplicationTables.WaterCurrentObs);
                if (waterCurrentTable != null)
                {
                    // Lock the buffer for the shortest time possible to limit buffer overflows
                    using (waterCurrentTable.Lock.EnterWrite(33000))
                    {
                        try // Lock in try block so a throw will never leave a permanent lock
                        {
                            if ((RepositoryType == eRepositoryType.SQLServer) && (waterCurrentTable.DataTableBuffer != null))
                            {
                                DataRow sqlRow = waterCurrentTable.DataTableBuffer.NewRow();
                                SetDataRowsDataItemData(ref sqlRow, loggerData, ApplicationTables.WaterCurrentObs, true);

                                // The summary fields of the sensor data collection are copied
                                // straight, without bounds checks.
                                sqlRow["Valid"] = item.WaterCurrentSensorDataCollection.Valid;
                                sqlRow["Available"] = item.WaterCurrentSensorDataCollection.Available;
                                sqlRow["Age"] = item.WaterCurrentSensorDataCollection.Age;
                                sqlRow["NumberOfSamples"] = item.WaterCurrentSensorDataCollection.NumberOfSamples;
                                // The three sample slots are written only when Current is not
                                // null; otherwise their nine columns keep the row's defaults. The
                                // code reads indices 0, 1 and 2, so a non-null Current needs at
                                // least three entries; a shorter one throws inside the inner try,
                                // which logs it and adds no row.
                                if (item.WaterCurrentSensorDataCollection.Current != null)
                                {
                                    // Amplitude is copied directly while Velocity and StdDev go
                                    // through the null-allowing helper, with labels that carry the
                                    // slot number, such as Velocity1 to Velocity3.
                                    sqlRow["Amplitude1"] = item.WaterCurrentSensorDataCollection.Current[0].Amplitude;
                                    sqlRow["Velocity1"] = ExtractDoubleAllowingNulls(item.WaterCurrentSensorDataCollection.Current[0].Velocity, "Velocity1", exceptionMsgs);
                                    sqlRow["StdDev1"] = ExtractDoubleAllowingNulls(item.WaterCurrentSensorDataCollection.Current[0].StdDev, "StdDev1", exceptionMsgs);
                                    sqlRow["Amplitude2"] = item.WaterCurrentSensorDataCollection.Current[1].Amplitude;
                                    sqlRow["Velocity2"] = ExtractDoubleAllowingNulls(item.WaterCurrentSensorDataCollection.Current[1].Velocity, "Velocity2", exceptionMsgs);
                                    sqlRow["StdDev2"] = ExtractDoubleAllowingNulls(item.WaterCurrentSensorDataCollection.Current[1].StdDev, "StdDev2", exceptionMsgs);
                                    sqlRow["Amplitude3"] = item.WaterCurrentSensorDataCollection.Current[2].Amplitude;
                                    sqlRow["Velocity3"] = ExtractDoubleAllowingNulls(item.WaterCurrentSensorDataCollection.Current[2].Velocity, "Velocity3", exceptionMsgs);
                                    sqlRow["StdDev3"] = ExtractDoubleAllowingNulls(item.WaterCurrentSensorDataCollection.Current[2].StdDev, "StdDev3", exceptionMsgs);
                                }

                                waterCurrentTable.DataTableBuffer.Rows.Add(sqlRow);
                                waterCurrentTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if ((RepositoryType == eRepositoryType.SQLite) && (waterCurrentTable.DataBuffer != null))
                            {
                                waterCurrentTable.DataBuffer.Add(item);
                                waterCurrentTable.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_WaterCurrentObs (1).", 51729);
                        }
                    }

                    // Bounds check after the lock is released, covering the six sample velocities
                    // and standard deviations.
                    CheckWhetherToRaiseCheckBoundsAlarm(waterCurrentTable, exceptionMsgs);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_WaterCurrentObs (2).", 51733);
            }

            return bListDataItemProcessed;
        }

        /// <summary>
        /// Method to add an Event to the buffered database tasks
        /// </summary>
        /// <param name="eventobj">Holds an ILoggerDataItem wrapping a Ixmebex.EventModel.IEvent</param>
        private void WriteEventThread(object eventobj)
        {
            // Takes an object so that it fits the delegate shape of ParameterizedThreadStart and
            // WaitCallback; anything that is not an ILoggerDataItem makes it return at once, and
            // it returns nothing to report success.
            try
            {
                IxmebexObservations.ILoggerDataItem loggerData = eventobj as IxmebexObservations.ILoggerDataItem;
                if (loggerData == null)
                {
                    return;
                }

                // A wrapped item that is not an IEvent is ignored without logging.
                IxmebexEventModel.IEvent item = loggerData.DataItem as IxmebexEventModel.IEvent;
                if (item != null)
                {
                    // Only the observation UID is checked here; events get no source UID check.
                    CheckForInvalidObsUID(item, "WriteEventThread", "Event");
                    KeepSQLiteRecordTime(loggerData);

                    try
                    {
                        ApplicationDataTable eventsTable = GetApplicationDataTable(ApplicationTables.Events);
                        if (eventsTable != null)
                        {
                            // Lock the buffer for the shortest time possible to limit buffer overflows
                            using (eventsTable.Lock.EnterWrite(33000))
                            {
                                try // Lock in try block so a throw will never leave a permanent lock
                                {
                                    // Mode dispatch as in the observation writers, but with no
                                    // flag to set: the outcome is only visible through RowCount
                                    // and the log.
                                    if ((RepositoryType == eRepositoryType.SQLServer) && (eventsTable.DataTableBuffer != null))
                                    {
                                        DataRow sqlRow = eventsTable.DataTableBuffer.NewRow();
                                        // Passes false where every observation writer passes true;
                                        // the remaining Type and Message columns are filled below.
                                        SetDataRowsDataItemData(ref sqlRow, loggerData, ApplicationTables.Events, false);

                                        sqlRow["Type"] = item.EventType;
                                        // Message is first set as given and then replaced when
                                        // needed: null becomes an empty string, and text longer
                                        // than 255 characters is cut to its first 255, so a
                                        // 300-character message keeps characters 0 to 254.
                                        sqlRow["Message"] = item.Message;
                                        if (item.Message == null)
                                        {
                                            sqlRow["Message"] = "";
                                        }
                                        else if (item.Message.Length > 255)
                                        {
                                            sqlRow["Message"] = item.Message.Substring(0, 255);
                                        }

                                        eventsTable.DataTableBuffer.Rows.Add(sqlRow);
                                        eventsTable.RowCount++;
                                    }
                                    else if ((RepositoryType == eRepositoryType.SQLite) && (eventsTable.DataBuffer != null))
                                    {
                                        // In item mode the IEvent itself is stored, not the
                                        // ILoggerDataItem that wraps it.
                                        eventsTable.DataBuffer.Add(item);
                                        eventsTable.RowCount++;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Failures while the events lock is held are logged under
                                    // 51410 and swallowed; the record and cache steps below still
                                    // run.
                                    WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteEventThread (1).", 51410);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches failures in the table lookup or lock acquisition under 51411,
                        // again letting the later steps run.
                        WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown in WriteEventThread (2).", 51411);
                    }

                    // Runs after the events lock is released. Every event except eDebug ones is
                    // also passed to WriteRecord with m_EventsRepository, whatever happened to the
                    // buffered write above, so this method sends debug events to the buffered
                    // table only.
                    if (item.EventType != IxmebexEventModel.eEventType.Debug)
                    {
                        WriteRecord(item, m_EventsRepository);
                    }

                    // Any event that reaches this point is also handed to
                    // LoadData.UpdateCachedData as the full ILoggerDataItem, again regardless of
                    // the buffered write's outcome; with no LoadData this step is skipped.
                    if (LoadData != null)
                    {
                        LoadData.UpdateCachedData(loggerData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Last-resort catch for failures outside the inner blocks, such as in the
                // identifier check, WriteRecord or the cache update, logged with an empty message
                // under ID 51412.
                WindowsEvent.Log(ex, "", 51412);
            }
        }
    }
}
