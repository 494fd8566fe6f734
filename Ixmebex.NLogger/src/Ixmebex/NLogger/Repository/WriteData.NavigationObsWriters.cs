/*
 * Turns navigation observations from a logger data item wrapper into buffered database rows or
 * streamed objects, with one private writer per observation kind that returns whether the item was
 * stored. Each writer casts the wrapped DataItem to its interface and runs the ObsUID and
 * SourceUID checks. It then looks up the ApplicationDataTable objects it needs and holds their
 * write locks while it writes. In SQL repository mode it fills new DataRows through
 * SetDataRowsDataItemData and the Extract helpers and appends them to DataTableBuffer; in MARSHAL
 * mode it appends the observation object itself to DataBuffer. Property names that the helpers
 * flag are gathered in a list, which goes to CheckWhetherToRaiseCheckBoundsAlarm after the locks
 * are released, and exceptions are logged through WindowsEvent with a code for each catch instead
 * of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using Ixmebex.ApplicationSettings;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.NLogger.Repository
{
    public partial class WriteData : EverlastingMarshalByRefObject, IWriteData, IWriteDataConfig
    {
        #region Specific DataItem Persistance methods

        #region GridPositionObs class
        /// <summary>
        /// Persist GridPositionObs data.
        /// </summary>
        /// <param name="loggerData">the data item wrapper that contains the GridPositionObs data item to be persisted</param>
        /// <param name="bListDataItemProcessed">true indicates the data was successfully persisted</param>
        /// <returns></returns>
        private bool WriteDataSetThread_GridPositionObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Every step sits inside this try, so no exception reaches the caller and any failure
            // only shows up in the event log.
            try  // 035673 - put in a try/catch since we seem to have encountered unexpected exception before
            {
                // The as-cast gives null when DataItem is some other type; a later property read
                // would then throw, one of the two catch blocks would log it, and nothing would be
                // stored.
                IGridPositionObs gridPositionObs = loggerData.DataItem as IGridPositionObs;

                // A new list is made for each call; the Extract helpers get it together with each
                // property name, so the names they flag collect here for the alarm check that runs
                // after the lock.
                List<string> listOfINVALIDproperties = new List<string>();
                // Nothing here reads a result from the two UID checks, so unless they throw, the
                // write below goes ahead whatever they find.
                CheckForInvalidObsUID(gridPositionObs, "WriteDataSetThread_GridPositionObs", "GridPositionObs");
                CheckForInvalidSourceUID(gridPositionObs, "WriteDataSetThread_GridPositionObs", "GridPositionObs");

                // Null when this table is not set up in the repository; in that case nothing is
                // stored, the alarm check is skipped and the caller's flag comes back unchanged.
                ApplicationDataTable adtGridPositionObs = GetApplicationDataTable(ApplicationTables.GridPositionObs);
                if (adtGridPositionObs != null)
                {
                    // The write lock covers both the buffer change and the RowCount change, so the
                    // two always move together; the using block releases it before the alarm check
                    // runs.
                    using (IReadWriteLock l = adtGridPositionObs.Lock.EnterWrite())
                    {
                        try
                        {
                            // The mode picks the destination: SQL needs DataTableBuffer and
                            // MARSHAL needs DataBuffer. If the needed buffer is null, or the mode
                            // is neither of these, nothing is written and the flag keeps the value
                            // passed in.
                            if (RepositoryType == eRepositoryType.SQLServer && adtGridPositionObs.DataTableBuffer != null) // db writes mode
                            {
                                // NewRow only creates a detached row that uses the table's schema
                                // and defaults; the row joins the table at Rows.Add below, so an
                                // exception while it is being filled leaves the buffer unchanged.
                                DataRow drGridPositionObs = adtGridPositionObs.DataTableBuffer.NewRow();
                                // The row is passed by ref so the helper writes into this same
                                // row; it runs first, and the type-specific columns below are set
                                // on top of what it wrote.
                                SetDataRowsDataItemData(ref drGridPositionObs, loggerData, ApplicationTables.GridPositionObs);

                                // Only some schemas of this table have a FilterUID column, and the
                                // DataRow indexer throws ArgumentException for a column name that
                                // does not exist, so this check lets one code path serve both
                                // layouts.
                                if (drGridPositionObs.Table.Columns.Contains("FilterUID"))
                                {
                                    drGridPositionObs["FilterUID"] = ExtractUIDValueAllowingNulls(gridPositionObs.FilterUID);
                                }
                                // X, Y and Z go through the NoNulls extractor together with their
                                // names, so a value it flags is recorded in
                                // listOfINVALIDproperties under that name.
                                drGridPositionObs["X"] = ExtractDoubleNoNulls(gridPositionObs.X, "X", listOfINVALIDproperties);
                                drGridPositionObs["Y"] = ExtractDoubleNoNulls(gridPositionObs.Y, "Y", listOfINVALIDproperties);
                                drGridPositionObs["Z"] = ExtractDoubleNoNulls(gridPositionObs.Z, "Z", listOfINVALIDproperties);
                                // The three Valid flags are copied exactly as the observation
                                // reports them, without any extraction or checking.
                                drGridPositionObs["XValid"] = gridPositionObs.XValid;
                                drGridPositionObs["YValid"] = gridPositionObs.YValid;
                                drGridPositionObs["ZValid"] = gridPositionObs.ZValid;
                                // The UTMZone column alone stands for the whole group: HoriPosSD
                                // and VertPosSD are written only when UTMZone exists, so a schema
                                // must have all three columns or none of them.
                                if (drGridPositionObs.Table.Columns.Contains("UTMZone"))
                                {
                                    drGridPositionObs["HoriPosSD"] = ExtractDoubleNoNulls(gridPositionObs.HorizontalPositionSD, "HorizontalPositionSD", listOfINVALIDproperties);
                                    drGridPositionObs["VertPosSD"] = ExtractDoubleNoNulls(gridPositionObs.VerticalPositionSD, "VerticalPositionSD", listOfINVALIDproperties);
                                    drGridPositionObs["UTMZone"] = gridPositionObs.UTMZone;
                                }
                                // Rows.Add comes last so that only a fully filled row enters the
                                // buffer, and RowCount is raised straight after it, so the count
                                // matches the rows buffered one for one.
                                adtGridPositionObs.DataTableBuffer.Rows.Add(drGridPositionObs);

                                adtGridPositionObs.RowCount++;

                                bListDataItemProcessed = true;
                            }
                            else if (RepositoryType == eRepositoryType.SQLite && adtGridPositionObs.DataBuffer != null)  // writing out streaming data
                            {
                                // Streaming mode keeps the observation object itself instead of a
                                // row, so no Extract helper runs and the name list stays empty; in
                                // this mode the alarm check below always receives an empty list.
                                adtGridPositionObs.DataBuffer.Add(gridPositionObs);

                                adtGridPositionObs.RowCount++;

                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception e)
                        {
                            // Inner failures are logged with code 51372 and swallowed. The using
                            // block still releases the lock, and the alarm check below still runs
                            // with whatever names were collected before the failure.
                            WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_GridPositionObs (1).", 51372);
                        }
                    }

                    // check whether we need to raise an alarm as invalid data has been persisted
                    CheckWhetherToRaiseCheckBoundsAlarm(adtGridPositionObs, listOfINVALIDproperties);
                }
            }
            catch (Exception e)
            {
                // The outer catch covers the cast, the UID checks, the table lookup and the alarm
                // check, and logs with code 51373 so it can be told apart from the inner failure.
                WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_GridPositionObs (2).", 51373);
            }

            // True only when a row or an item reached a buffer on this call; in every other case
            // this is the value the caller passed in.
            return bListDataItemProcessed;
        }
        #endregion

        #region LatLongObs class
        /// <summary>
        /// Persist LatLongObs data.
        /// </summary>
        /// <param name="loggerData">the data item wrapper that contains the LatLongObs data item to be persisted</param>
        /// <param name="bListDataItemProcessed">true indicates the data was successfully persisted</param>
        /// <returns></returns>
        private bool WriteDataSetThread_LatLongObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Follows the same pattern as the GridPositionObs writer: cast, UID checks, one table
            // under its write lock, then the alarm check with the names collected.
            try  // added try catch [continual memory leak :/]
            {
                // A null cast result makes the first property read below throw; the inner catch
                // logs it with code 51370.
                ILatLongObs latlongObs = loggerData.DataItem as ILatLongObs;

                List<string> listOfINVALIDproperties = new List<string>();
                CheckForInvalidObsUID(latlongObs, "WriteDataSetThread_LatLongObs", "LatLongObs");
                CheckForInvalidSourceUID(latlongObs, "WriteDataSetThread_LatLongObs", "LatLongObs");

                // The GPSLatLongObs writer also adds rows to this same LatLongObs table under the
                // same lock, so both writers fill a single buffer.
                ApplicationDataTable adtLatLongObs = GetApplicationDataTable(ApplicationTables.LatLongObs);
                if (adtLatLongObs != null)
                {
                    // While this lock is held, no other writer that takes the LatLongObs lock, the
                    // GPS writer included, can change this table's buffer or RowCount.
                    using (IReadWriteLock l = (adtLatLongObs.Lock.EnterWrite()))
                    {
                        // write to table buffer or data buffer depending on repository type
                        try
                        {
                            if (RepositoryType == eRepositoryType.SQLServer && adtLatLongObs.DataTableBuffer != null) // db mode
                            {
                                DataRow drLatLongObs = adtLatLongObs.DataTableBuffer.NewRow();
                                SetDataRowsDataItemData(ref drLatLongObs, loggerData, ApplicationTables.LatLongObs);
                                // Latitude, Longitude and Altitude each go through the NoNulls
                                // extractor with their own name, so each flagged value is listed
                                // on its own for the alarm check.
                                drLatLongObs["Latitude"] = ExtractDoubleNoNulls(latlongObs.Latitude, "Latitude", listOfINVALIDproperties);
                                drLatLongObs["Longitude"] = ExtractDoubleNoNulls(latlongObs.Longitude, "Longitude", listOfINVALIDproperties);
                                drLatLongObs["Altitude"] = ExtractDoubleNoNulls(latlongObs.Altitude, "Altitude", listOfINVALIDproperties);
                                drLatLongObs["LatitudeValid"] = latlongObs.LatitudeValid;
                                drLatLongObs["LongitudeValid"] = latlongObs.LongitudeValid;
                                drLatLongObs["AltitudeValid"] = latlongObs.AltitudeValid;
                                // HorizontalPosSD is an optional column; when it exists, the value
                                // is passed through CheckBounds with the same name list, not
                                // through an Extract helper.
                                if (drLatLongObs.Table.Columns.Contains("HorizontalPosSD"))
                                {
                                    drLatLongObs["HorizontalPosSD"] = CheckBounds(latlongObs.HorizontalPositionSD, "HorizontalPositionSD", listOfINVALIDproperties);
                                }
                                // The row is added only after every column has been set, and
                                // RowCount and the flag change only when that happens.
                                adtLatLongObs.DataTableBuffer.Rows.Add(drLatLongObs);
                                adtLatLongObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if (RepositoryType == eRepositoryType.SQLite && adtLatLongObs.DataBuffer != null) // writing out streaming data 
                            {
                                // In streaming mode the ILatLongObs object is buffered unchanged
                                // and no property names are collected.
                                adtLatLongObs.DataBuffer.Add(latlongObs);
                                adtLatLongObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception e)
                        {
                            // Logged with code 51370; when this catch fires, the returned flag
                            // keeps the caller's value.
                            WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_LatLongObs (1).", 51370);
                        }
                    }

                    // check whether we need to raise an alarm as invalid data has been persisted
                    CheckWhetherToRaiseCheckBoundsAlarm(adtLatLongObs, listOfINVALIDproperties);
                }
            }
            catch (Exception e)
            {
                // Outer failures use code 51371, which is separate from the inner catch's code.
                WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSet when writing a LatLongObs (2).", 51371);
            }

            // Same contract as the other writers: true only after a successful buffer write.
            return bListDataItemProcessed;
        }
        #endregion

        #region GPSLatLongObs
        /// <summary>
        /// Persist GPSLatLongObs data.
        /// </summary>
        /// <param name="loggerData">the data item wrapper that contains the GPSLatLongObs data item to be persisted</param>
        /// <param name="bListDataItemProcessed">true indicates the data was successfully persisted</param>
        /// <returns></returns>
        private bool WriteDataSetThread_GPSLatLongObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // we have an original allnavs (latlongobs which is object stored) 
            // and we have an IGPSLatLongObs exported data item within the object stored along with an ApplicationTables.GPSLatLongObs enumeration
            // write to ONLY our new ApplicationTables.GPSLatLongObs CSV file for ALLNAVS data item - this uses an ApplicationDataTable object which is defined in the TableTAN column structure

            try // added try catch [continual memory leak :/]
            {
                // Cast to the GPS interface; further down, the same object is read again through
                // its ILatLongObs view to fill an ordinary LatLongObs row.
                IGPSLatLongObs gpsLatLongObs = loggerData.DataItem as IGPSLatLongObs;

                // Both rows share one name list, so a flagged HDOP and a flagged Latitude end up
                // in the same list and the same alarm check.
                List<string> listOfINVALIDproperties = new List<string>();
                CheckForInvalidObsUID(gpsLatLongObs, "WriteDataSetThread_GPSLatLongObs", "GPSLatLongObs");
                CheckForInvalidSourceUID(gpsLatLongObs, "WriteDataSetThread_GPSLatLongObs", "GPSLatLongObs");

                // Both tables must exist before anything is written, in either mode, even though
                // streaming mode only uses the GPSLatLongObs buffer.
                ApplicationDataTable adtGPSLatLongObs = GetApplicationDataTable(ApplicationTables.GPSLatLongObs);
                ApplicationDataTable adtLatLongObs = GetApplicationDataTable(ApplicationTables.LatLongObs);
                if ((adtGPSLatLongObs != null) && (adtLatLongObs != null))
                {
                    // The GPSLatLongObs lock is taken before the LatLongObs lock, and the using
                    // blocks release them in reverse order. Any other code that holds both must
                    // take them in this same order, or two threads could each wait for the lock
                    // the other holds.
                    using (IReadWriteLock lThis = (adtGPSLatLongObs.Lock.EnterWrite()))
                    using (IReadWriteLock lOther = (adtLatLongObs.Lock.EnterWrite()))
                    {
                        // write to table buffer or data buffer depending on repository type
                        try
                        {
                            // SQL mode needs both DataTableBuffers, because every GPS fix produces
                            // one row in the GPS table and one in the LatLongObs table.
                            if (RepositoryType == eRepositoryType.SQLServer && adtGPSLatLongObs.DataTableBuffer != null && adtLatLongObs.DataTableBuffer != null) // db mode
                            {
                                // Both rows are created here and filled completely before either
                                // one is added to its table.
                                DataRow drGPSLatLongObs = adtGPSLatLongObs.DataTableBuffer.NewRow();
                                DataRow drLatLongObs = adtLatLongObs.DataTableBuffer.NewRow();

                                SetDataRowsDataItemData(ref drGPSLatLongObs, loggerData, ApplicationTables.GPSLatLongObs);
                                // Quality is stored as its numeric value cast to UInt16.
                                drGPSLatLongObs["Quality"] = (UInt16)gpsLatLongObs.Quality;
                                drGPSLatLongObs["HDOP"] = ExtractDoubleNoNulls(gpsLatLongObs.HDOP, "HDOP", listOfINVALIDproperties);
                                drGPSLatLongObs["Satellites"] = gpsLatLongObs.Satellites;
                                // GeoidalSeparation goes through ExtractDoubleAllowingNulls; every
                                // other double in this GPS row uses the NoNulls form.
                                drGPSLatLongObs["GeoidalSeparation"] = ExtractDoubleAllowingNulls(gpsLatLongObs.GeoidalSeparation, "GeoidalSeparation", listOfINVALIDproperties);
                                if (isValidSqlDate(gpsLatLongObs.UTCTime))
                                {
                                    drGPSLatLongObs["UTCTime"] = gpsLatLongObs.UTCTime;
                                }
                                else
                                {
                                    // out of range - sql server has range from 1753 to 9999 AD
                                    // see: https://msdn.microsoft.com/en-gb/library/ms187819.aspx
                                    // so rather than enter zero (NULL), we enter the min date for sql server - being 1/1/1753
                                    drGPSLatLongObs["UTCTime"] = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
                                }

                                // GPSValid is copied exactly as reported, with no extraction.
                                drGPSLatLongObs["GPSValid"] = gpsLatLongObs.GPSValid;

                                // The Age column also gates StationID, so a schema with Age must
                                // also have StationID.
                                if (drGPSLatLongObs.Table.Columns.Contains("Age"))
                                {
                                    drGPSLatLongObs["Age"] = gpsLatLongObs.Age;
                                    drGPSLatLongObs["StationID"] = gpsLatLongObs.StationID;
                                }

                                // The LatLongObs row gets its common columns from the same
                                // wrapper, this time for the LatLongObs table.
                                SetDataRowsDataItemData(ref drLatLongObs, loggerData, ApplicationTables.LatLongObs);
                                // Position values are read through the ILatLongObs view and use
                                // the same names as the LatLongObs writer, so flagged positions
                                // appear the same way whichever writer stored them.
                                drLatLongObs["Latitude"] = ExtractDoubleNoNulls((gpsLatLongObs as ILatLongObs).Latitude, "Latitude", listOfINVALIDproperties);
                                drLatLongObs["Longitude"] = ExtractDoubleNoNulls((gpsLatLongObs as ILatLongObs).Longitude, "Longitude", listOfINVALIDproperties);
                                drLatLongObs["Altitude"] = ExtractDoubleNoNulls((gpsLatLongObs as ILatLongObs).Altitude, "Altitude", listOfINVALIDproperties);
                                drLatLongObs["LatitudeValid"] = (gpsLatLongObs as ILatLongObs).LatitudeValid;
                                drLatLongObs["LongitudeValid"] = (gpsLatLongObs as ILatLongObs).LongitudeValid;
                                drLatLongObs["AltitudeValid"] = (gpsLatLongObs as ILatLongObs).AltitudeValid;
                                // In this path HorizontalPosSD goes through ExtractDoubleNoNulls,
                                // while the plain LatLongObs writer uses CheckBounds for it.
                                if (drLatLongObs.Table.Columns.Contains("HorizontalPosSD"))
                                {
                                    drLatLongObs["HorizontalPosSD"] = ExtractDoubleNoNulls((gpsLatLongObs as ILatLongObs).HorizontalPositionSD, "HorizontalPositionSD", listOfINVALIDproperties);
                                }
                                // Both rows are added and both counts raised only after both rows
                                // are filled, so an exception while filling them leaves both
                                // buffers unchanged.
                                adtGPSLatLongObs.DataTableBuffer.Rows.Add(drGPSLatLongObs);
                                adtLatLongObs.DataTableBuffer.Rows.Add(drLatLongObs);
                                adtGPSLatLongObs.RowCount++;
                                adtLatLongObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if (RepositoryType == eRepositoryType.SQLite && adtGPSLatLongObs.DataBuffer != null) // writing out streaming data 
                            {
                                // Streaming mode buffers the item in GPSLatLongObs only; the
                                // LatLongObs DataBuffer is not touched, although its lock is held.
                                adtGPSLatLongObs.DataBuffer.Add(gpsLatLongObs);
                                adtGPSLatLongObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception e)
                        {
                            // Inner failures are logged with 51368 and outer failures with 51369;
                            // in both cases the flag keeps the caller's value.
                            WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_GPSLatLongObs (1).", 51368);
                        }
                    }

                    // check whether we need to raise an alarm as invalid data has been persisted
                    CheckWhetherToRaiseCheckBoundsAlarm(adtGPSLatLongObs, listOfINVALIDproperties);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_GPSLatLongObs (2).", 51369);
            }

            // The flag is returned whether or not the alarm check found flagged names.
            return bListDataItemProcessed;
        }
        #endregion

        #region Heading Obs
        /// <summary>
        /// Persist HeadingObs data.
        /// </summary>
        /// <param name="loggerData">the data item wrapper that contains the HeadingObs data item to be persisted</param>
        /// <param name="bListDataItemProcessed">true indicates the data was successfully persisted</param>
        /// <returns></returns>
        private bool WriteDataSetThread_HeadingObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Follows the same pattern as the other single-table writers.
            try  // added try catch [continual memory leak :/]
            {
                // A null cast result makes the first property read below throw, and the inner
                // catch logs it.
                IHeadingObs headingObs = loggerData.DataItem as IHeadingObs;

                List<string> listOfINVALIDproperties = new List<string>();
                CheckForInvalidObsUID(headingObs, "WriteDataSetThread_HeadingObs", "HeadingObs");
                CheckForInvalidSourceUID(headingObs, "WriteDataSetThread_HeadingObs", "HeadingObs");

                // Null means no HeadingObs table is set up; the item is then silently skipped.
                ApplicationDataTable adtHeadingObs = GetApplicationDataTable(ApplicationTables.HeadingObs);
                if (adtHeadingObs != null)
                {
                    // The lock is held only for the buffer write; the alarm check below runs after
                    // it has been released.
                    using (IReadWriteLock l = (adtHeadingObs.Lock.EnterWrite()))
                    {
                        // write to table buffer or data buffer depending on repository type
                        try
                        {
                            // Only the buffer that matches the mode is used; the other one is
                            // never touched.
                            if (RepositoryType == eRepositoryType.SQLServer && adtHeadingObs.DataTableBuffer != null) // db mode
                            {
                                DataRow drHeadingObs = adtHeadingObs.DataTableBuffer.NewRow();

                                SetDataRowsDataItemData(ref drHeadingObs, loggerData, ApplicationTables.HeadingObs);
                                // The FilterUID column is optional here, just as in the grid
                                // writer, and its value goes through the AllowingNulls UID
                                // extractor.
                                if (drHeadingObs.Table.Columns.Contains("FilterUID"))
                                {
                                    drHeadingObs["FilterUID"] = ExtractUIDValueAllowingNulls(headingObs.FilterUID);
                                }
                                // Heading and HeadingSD go through the NoNulls extractor with
                                // their names; HeadingType and HeadingValid do not add to the
                                // list.
                                drHeadingObs["Heading"] = ExtractDoubleNoNulls(headingObs.Heading, "Heading", listOfINVALIDproperties);
                                // HeadingType is stored as its numeric value cast to a byte.
                                drHeadingObs["HeadingType"] = (byte)headingObs.HeadingType;
                                drHeadingObs["HeadingValid"] = headingObs.HeadingValid;
                                // HeadingSD is written only when the schema has that column.
                                if (drHeadingObs.Table.Columns.Contains("HeadingSD"))
                                {
                                    drHeadingObs["HeadingSD"] = ExtractDoubleNoNulls(headingObs.HeadingSD, "HeadingSD", listOfINVALIDproperties);
                                }
                                adtHeadingObs.DataTableBuffer.Rows.Add(drHeadingObs);
                                adtHeadingObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if (RepositoryType == eRepositoryType.SQLite && adtHeadingObs.DataBuffer != null) // writing out streaming data 
                            {
                                // In streaming mode the IHeadingObs object is buffered as it is.
                                adtHeadingObs.DataBuffer.Add(headingObs);
                                adtHeadingObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception e)
                        {
                            // Inner failures use code 51366 and outer failures use 51367.
                            WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_HeadingObs (1).", 51366);
                        }
                    }

                    // check whether we need to raise an alarm as invalid data has been persisted
                    CheckWhetherToRaiseCheckBoundsAlarm(adtHeadingObs, listOfINVALIDproperties);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_HeadingObs (2).", 51367);
            }

            return bListDataItemProcessed;
        }
        #endregion

        #region Pitch Roll Obs
        /// <summary>
        /// Persist PitchRollObs data.
        /// </summary>
        /// <param name="loggerData">the data item wrapper that contains the PitchRollObs data item to be persisted</param>
        /// <param name="bListDataItemProcessed">true indicates the data was successfully persisted</param>
        /// <returns></returns>
        private bool WriteDataSetThread_PitchRollObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Follows the same pattern as the heading writer, for roll and pitch values.
            try // added trap catch for memory leaks
            {
                // A null cast result surfaces as an exception that one of the catch blocks logs.
                IPitchRollObs pitchRollObs = loggerData.DataItem as IPitchRollObs;

                List<string> listOfINVALIDproperties = new List<string>();
                CheckForInvalidObsUID(pitchRollObs, "WriteDataSetThread_PitchRollObs", "PitchRollObs");
                CheckForInvalidSourceUID(pitchRollObs, "WriteDataSetThread_PitchRollObs", "PitchRollObs");

                // Null means no PitchRollObs table is set up, so nothing is written.
                ApplicationDataTable adtPitchRollObs = GetApplicationDataTable(ApplicationTables.PitchRollObs);
                if (adtPitchRollObs != null)
                {
                    using (IReadWriteLock l = (adtPitchRollObs.Lock.EnterWrite()))
                    {
                        // write to table buffer or data buffer depending on repository type
                        try
                        {
                            if (RepositoryType == eRepositoryType.SQLServer && adtPitchRollObs.DataTableBuffer != null) // db mode
                            {
                                DataRow drPitchRollObs = adtPitchRollObs.DataTableBuffer.NewRow();

                                SetDataRowsDataItemData(ref drPitchRollObs, loggerData, ApplicationTables.PitchRollObs);
                                // Roll and Pitch go through the NoNulls extractor and are listed
                                // under their own names.
                                drPitchRollObs["Roll"] = ExtractDoubleNoNulls(pitchRollObs.Roll, "Roll", listOfINVALIDproperties);
                                drPitchRollObs["Pitch"] = ExtractDoubleNoNulls(pitchRollObs.Pitch, "Pitch", listOfINVALIDproperties);
                                drPitchRollObs["RollValid"] = pitchRollObs.RollValid;
                                drPitchRollObs["PitchValid"] = pitchRollObs.PitchValid;
                                // The AttitudeSD column also gates AttitudeType, so the two
                                // columns must exist together.
                                if (drPitchRollObs.Table.Columns.Contains("AttitudeSD"))
                                {
                                    drPitchRollObs["AttitudeSD"] = ExtractDoubleNoNulls(pitchRollObs.AttitudeSD, "AttitudeSD", listOfINVALIDproperties);
                                    // AttitudeType is stored as its numeric value cast to a byte.
                                    drPitchRollObs["AttitudeType"] = (byte)pitchRollObs.AttitudeType;
                                }
                                adtPitchRollObs.DataTableBuffer.Rows.Add(drPitchRollObs);
                                adtPitchRollObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if (RepositoryType == eRepositoryType.SQLite && adtPitchRollObs.DataBuffer != null) // writing out streaming data 
                            {
                                // In streaming mode the IPitchRollObs object is buffered
                                // unchanged.
                                adtPitchRollObs.DataBuffer.Add(pitchRollObs);
                                adtPitchRollObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception e)
                        {
                            // Inner failures use code 51364 and outer failures use 51365.
                            WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_PitchRollObs (1).", 51364);
                        }
                    }

                    // check whether we need to raise an alarm as invalid data has been persisted
                    CheckWhetherToRaiseCheckBoundsAlarm(adtPitchRollObs, listOfINVALIDproperties);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_PitchRollObs (2).", 51365);
            }

            return bListDataItemProcessed;
        }
        #endregion

        #region PitchRollHeadingObs
        /// <summary>
        /// Persist PitchRollHeadingObs data.
        /// </summary>
        /// <param name="loggerData">the data item wrapper that contains the PitchRollHeadingObs data item to be persisted</param>
        /// <param name="bListDataItemProcessed">true indicates the data was successfully persisted</param>
        /// <returns></returns>
        private bool WriteDataSetThread_PitchRollHeadingObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Follows the same pattern, with roll, pitch and heading together in one row.
            try // added trap catch for memory leaks
            {
                // Items that also implement IUSBLRangeObsExternalAttitude get different source
                // columns below.
                IPitchRollHeadingObs pitchRollHeadingObs = loggerData.DataItem as IPitchRollHeadingObs;

                List<string> listOfINVALIDproperties = new List<string>();
                CheckForInvalidObsUID(pitchRollHeadingObs, "WriteDataSetThread_PitchRollHeadingObs", "PitchRollHeadingObs");
                CheckForInvalidSourceUID(pitchRollHeadingObs, "WriteDataSetThread_PitchRollHeadingObs", "PitchRollHeadingObs");

                // Null means the table is not set up, so nothing is written.
                ApplicationDataTable adtPitchRollHeadingObs = GetApplicationDataTable(ApplicationTables.PitchRollHeadingObs);
                if (adtPitchRollHeadingObs != null)
                {
                    using (IReadWriteLock l = (adtPitchRollHeadingObs.Lock.EnterWrite()))
                    {
                        // write to table buffer or data buffer depending on repository type
                        try
                        {
                            // Only the buffer that matches the mode is used.
                            if (RepositoryType == eRepositoryType.SQLServer && adtPitchRollHeadingObs.DataTableBuffer != null) // db mode
                            {
                                DataRow drPitchRollHeadingObs = adtPitchRollHeadingObs.DataTableBuffer.NewRow();

                                SetDataRowsDataItemData(ref drPitchRollHeadingObs, loggerData, ApplicationTables.PitchRollHeadingObs);
                                
                                // An item that also implements IUSBLRangeObsExternalAttitude is
                                // recorded against its AttitudeSrcUID instead of the source that
                                // the common columns carry.
                                if( pitchRollHeadingObs is IUSBLRangeObsExternalAttitude )
                                {
                                    IUSBLRangeObsExternalAttitude uSBLRangeObsExternalAttitude = (pitchRollHeadingObs as IUSBLRangeObsExternalAttitude);

                                    // These assignments run after SetDataRowsDataItemData, so they
                                    // replace whatever that call put in SourceUID and
                                    // SourceUIDType; the value and its type come from the same
                                    // UID.
                                    drPitchRollHeadingObs["SourceUID"] = ExtractUIDValueNoNulls(uSBLRangeObsExternalAttitude.AttitudeSrcUID);
                                    drPitchRollHeadingObs["SourceUIDType"] = ExtractUIDTypeNoNulls(uSBLRangeObsExternalAttitude.AttitudeSrcUID);
                                }

                                drPitchRollHeadingObs["Roll"] = ExtractDoubleNoNulls(pitchRollHeadingObs.Roll, "Roll", listOfINVALIDproperties);
                                drPitchRollHeadingObs["Pitch"] = ExtractDoubleNoNulls(pitchRollHeadingObs.Pitch, "Pitch", listOfINVALIDproperties);
                                drPitchRollHeadingObs["Heading"] = ExtractDoubleNoNulls(pitchRollHeadingObs.Heading, "Heading", listOfINVALIDproperties);
                                drPitchRollHeadingObs["HeadingType"] = (byte)pitchRollHeadingObs.HeadingType;
                                drPitchRollHeadingObs["RollValid"] = pitchRollHeadingObs.RollValid;
                                drPitchRollHeadingObs["PitchValid"] = pitchRollHeadingObs.PitchValid;
                                drPitchRollHeadingObs["HeadingValid"] = pitchRollHeadingObs.HeadingValid;
                                // The AttitudeSD column gates three columns at once, HeadingSD,
                                // AttitudeType and AttitudeSD, so a schema needs all three or none
                                // of them.
                                if (drPitchRollHeadingObs.Table.Columns.Contains("AttitudeSD"))
                                {
                                    drPitchRollHeadingObs["HeadingSD"] = ExtractDoubleNoNulls(pitchRollHeadingObs.HeadingSD, "HeadingSD", listOfINVALIDproperties);
                                    drPitchRollHeadingObs["AttitudeType"] = (byte)pitchRollHeadingObs.AttitudeType;
                                    drPitchRollHeadingObs["AttitudeSD"] = ExtractDoubleNoNulls(pitchRollHeadingObs.AttitudeSD, "AttitudeSD", listOfINVALIDproperties);
                                }
                                // The row is added only when it is complete, and the count and
                                // flag follow it.
                                adtPitchRollHeadingObs.DataTableBuffer.Rows.Add(drPitchRollHeadingObs);
                                adtPitchRollHeadingObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                            else if (RepositoryType == eRepositoryType.SQLite && adtPitchRollHeadingObs.DataBuffer != null) // writing out streaming data 
                            {
                                // In streaming mode the object is buffered unchanged, and no
                                // source columns are replaced.
                                adtPitchRollHeadingObs.DataBuffer.Add(pitchRollHeadingObs);
                                adtPitchRollHeadingObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception e)
                        {
                            // Inner failures use code 51362 and outer failures use 51363.
                            WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_PitchRollHeadingObs (1).", 51362);
                        }
                    }

                    // check whether we need to raise an alarm as invalid data has been persisted
                    CheckWhetherToRaiseCheckBoundsAlarm(adtPitchRollHeadingObs, listOfINVALIDproperties);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_PitchRollHeadingObs (2).", 51363);
            }

            return bListDataItemProcessed;
        }
        #endregion

        #region RangeObs
        /// <summary>
        /// Persist RangeObs data.
        /// </summary>
        /// <param name="loggerData">the data item wrapper that contains the RangeObs data item to be persisted</param>
        /// <param name="bListDataItemProcessed">true indicates the data was successfully persisted</param>
        /// <returns></returns>
        private bool WriteDataSetThread_RangeObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
        {
            // Writes one range observation into up to three tables: a RangeObs row, a Nodes row,
            // and a BeaconVectorObs row when a beacon vector is present.
            try // added trap catch for memory leaks
            {
                // A null cast result shows up as an exception that the catch blocks log.
                IRangeObs rangeObs = loggerData.DataItem as IRangeObs;

                List<string> listOfINVALIDproperties = new List<string>();
                CheckForInvalidObsUID(rangeObs, "WriteDataSetThread_RangeObs", "RangeObs");
                CheckForInvalidSourceUID(rangeObs, "WriteDataSetThread_RangeObs", "RangeObs");

                // RangeObs, Nodes and BeaconVectorObs rows are linked by the same ObsUID, so all
                // three tables must exist before anything is written, in either mode.
                ApplicationDataTable adtRangeObs = GetApplicationDataTable(ApplicationTables.RangeObs);

                // test if other tables exist that are dependent on me
                ApplicationDataTable adtNodes = GetApplicationDataTable(ApplicationTables.Nodes);
                ApplicationDataTable adtBvo = GetApplicationDataTable(ApplicationTables.BeaconVectorObs);

                if ((adtRangeObs != null) && (adtNodes != null) && (adtBvo != null))
                {
                    // The locks are taken in the order RangeObs, Nodes, BeaconVectorObs and
                    // released in reverse; code that holds more than one of these must take them
                    // in the same order, or threads can deadlock.
                    using (IReadWriteLock l1 = (adtRangeObs.Lock.EnterWrite()))
                    using (IReadWriteLock l2 = (adtNodes.Lock.EnterWrite()))
                    using (IReadWriteLock l3 = (adtBvo.Lock.EnterWrite()))
                    {
                        // write to adt buffer or data buffer depending on repository type
                        try
                        {
                            // SQL mode needs all three DataTableBuffers even when this item has no
                            // beacon vector.
                            if (RepositoryType == eRepositoryType.SQLServer && adtRangeObs.DataTableBuffer != null && adtNodes.DataTableBuffer != null && adtBvo.DataTableBuffer != null) // db mode
                            {
                                // RangeObs table entry
                                DataRow drRangeObs = adtRangeObs.DataTableBuffer.NewRow();

                                SetDataRowsDataItemData(ref drRangeObs, loggerData, ApplicationTables.RangeObs);
                                // TravelTime, PulseLength, RangeSD and TimeOfTransmission are
                                // stored as their Ticks count, a long, not as the objects
                                // themselves.
                                drRangeObs["TravelTime"] = rangeObs.TravelTime.Ticks;
                                drRangeObs["TravelTimeValid"] = rangeObs.TravelTimeValid;
                                drRangeObs["SignalLevel"] = ExtractDoubleNoNulls(rangeObs.SignalLevel, "SignalLevel", listOfINVALIDproperties);
                                drRangeObs["SignalNoiseRatio"] = ExtractDoubleNoNulls(rangeObs.SignalNoiseRatio, "SignalNoiseRatio", listOfINVALIDproperties);
                                drRangeObs["Doppler"] = ExtractDoubleNoNulls(rangeObs.Doppler, "Doppler", listOfINVALIDproperties);
                                drRangeObs["PulseLength"] = rangeObs.PulseLength.Ticks;
                                drRangeObs["RangeSD"] = rangeObs.RangeSD.Ticks;
                                // Diagnostics values are copied directly without extraction, so
                                // they never add names to the list.
                                drRangeObs["CrossCorrelation"] = rangeObs.Diagnostics.CrossCorrelationValue;
                                drRangeObs["DecibelVoltage"] = rangeObs.Diagnostics.AmplitudeValue;
                                drRangeObs["InterferenceLevel"] = rangeObs.Diagnostics.InterferenceLevelValue;
                                // SurfaceSV and ColumnSV go through the AllowingNulls extractor;
                                // the other doubles in this row use NoNulls.
                                drRangeObs["SurfaceSV"] = ExtractDoubleAllowingNulls(rangeObs.SurfaceSV, "SurfaceSV", listOfINVALIDproperties);
                                drRangeObs["ColumnSV"] = ExtractDoubleAllowingNulls(rangeObs.ColumnSV, "ColumnSV", listOfINVALIDproperties);
                                // TimeOfTransmission is written only when the schema has that
                                // column.
                                if (drRangeObs.Table.Columns.Contains("TimeOfTransmission"))
                                {
                                    drRangeObs["TimeOfTransmission"] = rangeObs.TimeOfTransmission.Ticks;
                                }


                                // Nodes table entry
                                DataRow drNodes = adtNodes.DataTableBuffer.NewRow();
                                // The Nodes row uses the observation's ObsUID and the wrapper's
                                // timestamp, which ties it to the RangeObs row for the same item.
                                drNodes["ObsUID"] = ExtractUIDValueNoNulls(rangeObs.ObsUID);
                                drNodes["TimeStamp"] = ExtractTimeStampNoNulls(loggerData);
                                // Slots 1 and 2 start at -1, so with fewer than two nodes an
                                // unused slot holds -1; the TxAssocUID and RxAssocUID columns are
                                // not preset and keep the column default.
                                drNodes["NodeID1"] = -1;
                                drNodes["NodeID1Type"] = -1;
                                drNodes["TAT1"] = -1;
                                drNodes["NodeID2"] = -1;
                                drNodes["NodeID2Type"] = -1;
                                drNodes["TAT2"] = -1;

                                // initialize
                                int iCounter = 0;
                                // iOverallCounter is always iCounter + 1 and serves as the column
                                // suffix: node index 0 fills NodeID1, NodeID1Type, TAT1,
                                // TxAssocUID1 and RxAssocUID1, and index 1 fills the columns
                                // ending in 2.
                                int iOverallCounter = 1;
                                // Every node in the list is written; a third node would address
                                // NodeID3 and the columns that go with it, and if the schema lacks
                                // them the indexer throws ArgumentException and the inner catch
                                // drops the whole item.
                                for (; iCounter < rangeObs.Nodes.Count; ++iCounter, ++iOverallCounter)
                                {
                                    INode node = rangeObs.Nodes[iCounter];

                                    // IF one or more of the NodeIDs of interest is NOT filled in...then raise an appropriate alarm                             
                                    if (iCounter <= 1 && (node == null || node.NodeID == null))
                                    {
                                        string strWarning = string.Format("LoggerRepositorys WriteDataSetThread() persistence of RangeObs experienced invalid NodeID{0}", iCounter);
                                        // The event is raised only when an alarm manager is set,
                                        // and the row is written either way.
                                        if( m_AlarmEventMgrs != null )
                                        {
                                            m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.acoustic, strWarning, false));
                                        }
                                    }

                                    // A null entry leaves that slot's preset -1 values in place.
                                    if (node != null)
                                    {
                                        string strTemp = string.Format("NodeID{0}", iOverallCounter.ToString());
                                        // The ID value and its type are stored in separate
                                        // columns, both taken from the same NodeID.
                                        drNodes[strTemp] = ExtractUIDValueNoNulls(node.NodeID);
                                        strTemp = string.Format("NodeID{0}Type", iOverallCounter.ToString());
                                        drNodes[strTemp] = ExtractUIDTypeNoNulls(node.NodeID);
                                        strTemp = string.Format("TAT{0}", iOverallCounter.ToString());
                                        // The turnaround time is stored as its Ticks count.
                                        drNodes[strTemp] = node.TurnAroundTime.Ticks;
                                        strTemp = string.Format("TxAssocUID{0}", iOverallCounter.ToString());
                                        // The association IDs use the AllowingNulls UID extractor.
                                        drNodes[strTemp] = ExtractUIDValueAllowingNulls(node.TxAssocID);
                                        strTemp = string.Format("RxAssocUID{0}", iOverallCounter.ToString());
                                        drNodes[strTemp] = ExtractUIDValueAllowingNulls(node.RxAssocID);
                                    }
                                }

                                // Beacon Vector Obs Table
                                DataRow drBvo = null;  // null means not used
                                // A BeaconVectorObs row is built only when the observation carries
                                // a beacon vector; otherwise drBvo stays null and no row or count
                                // is added for it.
                                if (rangeObs.BeaconVectorObs != null)
                                {
                                    drBvo = adtBvo.DataTableBuffer.NewRow();
                                    // This row uses the same ObsUID as the RangeObs and Nodes
                                    // rows.
                                    drBvo["ObsUID"] = ExtractUIDValueNoNulls(rangeObs.ObsUID);
                                    drBvo["BvoCrossCorrelation"] = rangeObs.BeaconVectorObs.Diagnostics.CrossCorrelationValue;
                                    drBvo["BvoDecibelVoltage"] = rangeObs.BeaconVectorObs.Diagnostics.AmplitudeValue;
                                    // Names carry a BeaconVectorObs. prefix, so in the list they
                                    // stay distinct from the RangeObs row's own SignalNoiseRatio.
                                    drBvo["BvoSignalNoiseRatio"] = ExtractDoubleNoNulls(rangeObs.BeaconVectorObs.Diagnostics.SignalToNoiseValue, "BeaconVectorObs.signalNoiseRatio", listOfINVALIDproperties);
                                    drBvo["BvoInterferenceLevel"] = rangeObs.BeaconVectorObs.Diagnostics.InterferenceLevelValue;
                                    // The BvoKx, BvoKy and BvoKz columns take the vector's Jx, Jy
                                    // and Jz values.
                                    drBvo["BvoKx"] = ExtractDoubleNoNulls(rangeObs.BeaconVectorObs.Vector.Jx, "BeaconVectorObs.Jx", listOfINVALIDproperties);
                                    drBvo["BvoKy"] = ExtractDoubleNoNulls(rangeObs.BeaconVectorObs.Vector.Jy, "BeaconVectorObs.Jy", listOfINVALIDproperties);
                                    drBvo["BvoKz"] = ExtractDoubleNoNulls(rangeObs.BeaconVectorObs.Vector.Jz, "BeaconVectorObs.Jz", listOfINVALIDproperties);

                                    // The per-axis flags start as false and then take ValidArray
                                    // entries by position where the array is long enough: with a
                                    // two-element array, BvoKxValid and BvoKyValid get entries 0
                                    // and 1 and BvoKzValid stays false, and an empty array leaves
                                    // all three false.
                                    drBvo["BvoKxValid"] = false;
                                    drBvo["BvoKyValid"] = false;
                                    drBvo["BvoKzValid"] = false;
                                    if (rangeObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 1)
                                    {
                                        drBvo["BvoKxValid"] = rangeObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[0];
                                    }
                                    if (rangeObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 2)
                                    {
                                        drBvo["BvoKyValid"] = rangeObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[1];
                                    }
                                    if (rangeObs.BeaconVectorObs.Vector.JxJyJz.ValidArray.Length >= 3)
                                    {
                                        drBvo["BvoKzValid"] = rangeObs.BeaconVectorObs.Vector.JxJyJz.ValidArray[2];
                                    }

                                    // BvoValid takes JxJyValid, which is separate from the three
                                    // per-axis flags above.
                                    drBvo["BvoValid"] = rangeObs.BeaconVectorObs.Vector.JxJyValid;
                                    drBvo["BvoFrequencyHz"] = ExtractDoubleNoNulls(rangeObs.BeaconVectorObs.Vector.FrequencyHz, "BeaconVectorObs.FrequencyHz", listOfINVALIDproperties);
                                    // QJSum is recorded in the list under the name
                                    // BeaconVectorObs.QBSum.
                                    drBvo["BvoQBSum"] = ExtractDoubleNoNulls(rangeObs.BeaconVectorObs.Vector.QJSum, "BeaconVectorObs.QBSum", listOfINVALIDproperties);
                                    drBvo["BvoGoodSamples"] = rangeObs.BeaconVectorObs.Vector.GoodSamples;
                                    drBvo["BvoDirectionSD"] = ExtractDoubleNoNulls(rangeObs.BeaconVectorObs.Vector.DirectionSD, "BeaconVectorObs.DirectionSD", listOfINVALIDproperties);
                                    drBvo["BvoSoundVelocity"] = ExtractDoubleNoNulls(rangeObs.BeaconVectorObs.SoundVelocity, "BeaconVectorObs.SoundVelocity", listOfINVALIDproperties);
                                    drBvo["BvoCalibrated"] = rangeObs.BeaconVectorObs.Calibrated;
                                }

                                // write records to the buffers
                                adtNodes.DataTableBuffer.Rows.Add(drNodes);
                                // Rows are added only after all of them are filled, in the order
                                // Nodes, RangeObs, then the optional BeaconVectorObs row, each
                                // followed by its own RowCount increase.
                                adtNodes.RowCount++;
                                adtRangeObs.DataTableBuffer.Rows.Add(drRangeObs);
                                adtRangeObs.RowCount++;
                                if (drBvo != null)
                                {
                                    adtBvo.DataTableBuffer.Rows.Add(drBvo);
                                    adtBvo.RowCount++;
                                }
                                // The flag is set once every row for this item is in its buffer.
                                bListDataItemProcessed = true;
                            }
                            else if (RepositoryType == eRepositoryType.SQLite && adtRangeObs.DataBuffer != null) // writing out streaming data 
                            {
                                // Streaming mode buffers only the RangeObs object; the node and
                                // beacon-vector data stay inside it, and the Nodes and
                                // BeaconVectorObs buffers are left untouched.
                                adtRangeObs.DataBuffer.Add(rangeObs);
                                adtRangeObs.RowCount++;
                                bListDataItemProcessed = true;
                            }
                        }
                        catch (Exception e)
                        {
                            // Inner failures use code 51360 and outer failures use 51361; in both
                            // cases no row from this item has been added.
                            WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_RangeObs (1).", 51360);
                        }
                    }

                    // check whether we need to raise an alarm as invalid data has been persisted
                    CheckWhetherToRaiseCheckBoundsAlarm(adtRangeObs, listOfINVALIDproperties);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_RangeObs (2).", 51361);
            }

            // Same contract as the other writers: true only after a successful buffer write,
            // otherwise the caller's value.
            return bListDataItemProcessed;
        }
        #endregion
        
        
        #endregion
    }
}
