/*
 * Each method takes one logger data item of a fixed kind, casts its payload to the matching
 * interface, runs the UID checks and appends the item to the application table for that kind.
 * Depending on RepositoryType, the item becomes a new DataRow in DataTableBuffer or is added as is
 * to DataBuffer, and RowCount rises in either case. Buffer changes happen only under the table's
 * write lock, and the bounds-alarm check for measurement kinds runs after the lock is released.
 * The incoming flag is returned unchanged unless this call stored the item, so a caller can pass
 * one flag through several handlers. Events are also sent to the event repository and to the
 * cached load data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

using Ixmebex.AlarmModel;
using Ixmebex.Data.Tracker;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using IObs = Ixmebex.Observations;


namespace Ixmebex.NLogger.Repository
{
	public	partial	class	WriteData : EverlastingMarshalByRefObject, IWriteData, IWriteDataConfig
	{
		/// <summary>
		/// Buffers a tracker-metrics item and returns true once it is stored; otherwise it returns
		/// bListDataItemProcessed as passed in. The status list is handed to every extract helper
		/// and then to the bounds-alarm check.
		/// </summary>
		bool						WriteDataSetThread_ObsTrackerMetric(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				// The payload must implement IObsTrackerMetrics; with any other type the cast
				// yields null.
				IObsTrackerMetrics	oObs = loggerData.DataItem as IObsTrackerMetrics;
				List<string>		oLstStatusMessages = new List<string>();

				// Both UID checks run before the table lookup and outside any lock, so an
				// exception here reaches the outer catch and the item is not stored.
				CheckForInvalidObsUID(oObs, "WriteDataSetThread_ObsTrackerMetric", "ObsTrackerMetrics");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_ObsTrackerMetric", "ObsTrackerMetrics");

				// When no table exists for this kind, nothing is stored, no bounds check runs and
				// the flag comes back unchanged.
				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.ObsTrackerMetrics);

				if (oDataTable != null)
				{
					// The write lock covers only the buffer change, and any new code that touches
					// DataTableBuffer, DataBuffer or RowCount must stay inside this using block.
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							// At most one branch runs; when RepositoryType matches neither case,
							// or the matching buffer is null, the item is dropped without a log
							// entry and the flag keeps its value.
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								// NewRow gives a row with the buffer's schema, but the row is not
								// in the table until Rows.Add, so a failure while filling columns
								// leaves both the buffer and RowCount as they were.
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								// Columns shared by all data items are filled first; the
								// observation handlers pass true here, while alarms, alarm state
								// changes and events pass false.
								SetDataRowsDataItemData(ref oDataRow, loggerData,  ApplicationTables.ObsTrackerMetrics, true);

								// FilterUID and ObservationUID are read through .Value directly,
								// with no extract helper and no status message.
								oDataRow["FilterUID"] = oObs.FilterUID.Value;	

													//	ObsTrackerMetrics 'IObsTrackerMetrics'fields
								oDataRow["ObservationType"] = oObs.ObservationType;
								oDataRow["ObservationUID"] = oObs.ObservationUID.Value;
								// MeasurementError and Residual use the no-null extractor, while
								// Innovation may be stored as null; all three report into the same
								// status list.
								oDataRow["MeasurementError"] = ExtractDoubleNoNulls(oObs.MeasurementError, "MeasurementError", oLstStatusMessages);
								oDataRow["Residual"] = ExtractDoubleNoNulls(oObs.Residual, "Residual", oLstStatusMessages);
								oDataRow["Innovation"] = ExtractDoubleAllowingNulls(oObs.Innovation, "Innovation", oLstStatusMessages);

								// Rows.Add and RowCount++ stay paired so that RowCount equals the
								// number of items buffered since the count was last reset
								// elsewhere.
								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								// The flag is set only after the add succeeds, so an exception
								// from any earlier line leaves it unchanged.
								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								// In this mode the interface object itself is kept and no extract
								// helper runs, so the status list stays empty for the bounds
								// check.
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							// The inner catch logs with the lower event ID of this method's pair,
							// and the outer catch uses the higher one, so the two failure points
							// can be told apart in the log.
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_ObsTrackerMetric (1).", 51398);
						}
					}

					// Runs after the using block, so the write lock is no longer held while the
					// check looks at the table.
					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				// Reached by failures outside the locked block, such as the UID checks, the table
				// lookup or the bounds check itself.
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_ObsTrackerMetric (2).", 51399);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers an alarm state change under the same lock and mode rules; it fills no status
		/// list and runs no bounds check.
		/// </summary>
		bool						WriteDataSetThread_AlarmStateChange(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				IAlarmStateChange	oObs = loggerData.DataItem as IAlarmStateChange;

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_AlarmStateChange", "AlarmStateChange");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_AlarmStateChange", "AlarmStateChange");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.AlarmStateChanges);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								// False is passed here, as for the other non-observation kinds.
								SetDataRowsDataItemData(ref oDataRow, loggerData, ApplicationTables.AlarmStateChanges, false);

								// The alarm UID goes through the no-null extractor, while Owner
								// may be absent and uses the helper that allows nulls.
								oDataRow["AlarmUID"] = ExtractUIDValueNoNulls(oObs.alarmUID);
								oDataRow["AlarmTypeID"] = oObs.AlarmTypeID;
								oDataRow["Severity"] = oObs.Severity;
								// PreviousState and NewState are stored side by side, so each
								// buffered row records one transition.
								oDataRow["PreviousState"] = oObs.PreviousState;
								oDataRow["NewState"] = oObs.NewState;
								oDataRow["Owner"] = ExtractUIDValueAllowingNulls(oObs.Owner);
							
								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								// The stored object is the same reference the logger item carries.
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_AlarmStateChange (1).", 51396);
						}
					}
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_AlarmStateChange (2).", 51397);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers an alarm; Originator and Category may be absent, and Summary and URL are capped
		/// at 255 characters before the row is added.
		/// </summary>
		bool						WriteDataSetThread_Alarm(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				IAlarm				oObs = loggerData.DataItem as IAlarm;

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_Alarm", "Alarms");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_Alarm", "Alarms");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.Alarms);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData, ApplicationTables.Alarms, false);

								oDataRow["AlarmTypeID"] = oObs.AlarmTypeID;
								oDataRow["Severity"] = oObs.Severity;
								// Originator and Category go through the helper that allows nulls,
								// unlike the alarm UID in state changes.
								oDataRow["Originator"] = ExtractUIDValueAllowingNulls(oObs.Originator);
								oDataRow["Category"] = ExtractUIDValueAllowingNulls(oObs.Category);
								oDataRow["State"] = oObs.State;
								// Description is written at full length; only Summary and URL are
								// shortened below.
								oDataRow["Description"] = oObs.Description;
								oDataRow["Summary"] = oObs.Summary;
								oDataRow["URL"] = oObs.URL;

								// Summary and URL are first written in full and then overwritten
								// when longer than 255 characters. For example, a 300-character
								// summary keeps characters 0 to 254, and one of exactly 255 is
								// kept whole.
								if ((oObs.Summary != null) && (oObs.Summary.Length > 255))
								{
									oDataRow["Summary"] = oObs.Summary.Substring(0, 255);
								}

								if ((oObs.URL != null) && (oObs.URL.Length > 255))
								{
									oDataRow["URL"] = oObs.URL.Substring(0, 255);
								}

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_Alarm (1).", 51394);
						}
					}
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_Alarm (1).", 51395);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers an event, then sends it to the event repository and refreshes the cached load
		/// data, whether or not buffering succeeded. Only the observation UID is checked, and no
		/// bounds check runs.
		/// </summary>
		bool						WriteDataSetThread_Event(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				IEvent				oObs = loggerData.DataItem as IEvent;

				// Unlike the other handlers, events get no source UID check.
				CheckForInvalidObsUID(oObs, "WriteDataSetThread_Event", "Event");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.Events);

				// A null payload is tested here explicitly, so an item that is not an event skips
				// buffering and, further down, the event repository write.
				if ((oDataTable != null) && (oObs != null))
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData, ApplicationTables.Events, false);

								// EventType goes into the Type column.
								oDataRow["Type"] = oObs.EventType;
								oDataRow["Message"] = oObs.Message;

								// A null Message is stored as an empty string, and a longer one is
								// cut to its first 255 characters; for example, a 400-character
								// message keeps characters 0 to 254.
								if (oObs.Message == null)
								{
									oDataRow["Message"] = "";
								}
								else
								if (oObs.Message.Length > 255)
								{
									oDataRow["Message"] = oObs.Message.Substring(0, 255);
								}

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_Event (1).", 51392);
						}
					}
				}

				// Every event except FilterResponsibilityChanged is also passed to WriteRecord
				// with m_EventsRepository. This runs after the lock is released, and also when the
				// events table was not found or the row could not be added.
				if ((oObs != null) && (oObs.EventType != eEventType.FilterResponsibilityChanged))
				{
					WriteRecord(oObs, m_EventsRepository);
				}

				// The cache update gets the whole logger item, not the cast event, and runs
				// whenever LoadData is set, including when the payload was not an event.
				if (this.LoadData != null)
				{
					this.LoadData.UpdateCachedData(loggerData);
				}
			}
			catch (Exception oEx)
			{
				// A failure in WriteRecord or UpdateCachedData lands here, after any buffering
				// already done, so the flag can still come back true.
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_Event (2).", 51393);
			}

			return	bListDataItemProcessed;
		}

		/// <summary>
		/// Buffers a velocity observation whose three components and their validity flags go into
		/// separate columns.
		/// </summary>
		bool						WriteDataSetThread_VelocityObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				IVelocityObs		oObs = loggerData.DataItem as IVelocityObs;
				List<string>		oLstStatusMessages = new List<string>();

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_VelocityObs", "VelocityObs");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_VelocityObs", "VelocityObs");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.VelocityObs);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData,  ApplicationTables.VelocityObs, true);

								// Each component goes through the no-null extractor under its own
								// column name, so status messages name the axis they came from.
								oDataRow["X"] = ExtractDoubleNoNulls(oObs.X, "X", oLstStatusMessages);
								oDataRow["Y"] = ExtractDoubleNoNulls(oObs.Y, "Y", oLstStatusMessages);
								oDataRow["Z"] = ExtractDoubleNoNulls(oObs.Z, "Z", oLstStatusMessages);
								// The validity flags are copied as given and do not affect whether
								// the value columns are written.
								oDataRow["XValid"] = oObs.XValid;
								oDataRow["YValid"] = oObs.YValid;
								oDataRow["ZValid"] = oObs.ZValid;

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_VelocityObs (1).", 51390);
						}
					}

					// Runs once per item, with the messages from all three components gathered in
					// one list.
					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_VelocityObs (2).", 51391);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers a temperature observation: one value plus its Valid flag, which goes into the
		/// TemperatureValid column.
		/// </summary>
		bool						WriteDataSetThread_TemperatureObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				ITemperatureObs		oObs = loggerData.DataItem as ITemperatureObs;
				List<string>		oLstStatusMessages = new List<string>();

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_TemperatureObs", "TemperatureObs");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_TemperatureObs", "TemperatureObs");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.TemperatureObs);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData,  ApplicationTables.TemperatureObs, true);

								// The value passes through the no-null extractor and reports into
								// the status list used by the bounds check below.
								oDataRow["Temperature"] = ExtractDoubleNoNulls(oObs.Temperature, "Temperature", oLstStatusMessages);
								oDataRow["TemperatureValid"] = oObs.Valid;

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_TemperatureObs (1).", 51388);
						}
					}

					// The check runs even when the item was not stored, in which case it sees an
					// empty status list.
					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_TemperatureObs (2).", 51389);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers a speed observation: one value and its Valid flag, in the Speed and SpeedValid
		/// columns.
		/// </summary>
		bool						WriteDataSetThread_SpeedObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				ISpeedObs			oObs = loggerData.DataItem as ISpeedObs;
				List<string>		oLstStatusMessages = new List<string>();

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_SpeedObs", "SpeedObs");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_SpeedObs", "SpeedObs");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.SpeedObs);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData,  ApplicationTables.SpeedObs, true);

								// Speed reports into the status list under the name Speed, which
								// the sound-speed handler also uses for its own column of that
								// name.
								oDataRow["Speed"] = ExtractDoubleNoNulls(oObs.Speed, "Speed", oLstStatusMessages);
								oDataRow["SpeedValid"] = oObs.Valid;

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_SpeedObs (1).", 51386);
						}
					}

					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_SpeedObs (2).", 51387);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers a salinity observation: one value and its Valid flag, in the Salinity and
		/// SalinityValid columns.
		/// </summary>
		bool						WriteDataSetThread_SalinityObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				ISalinityObs		oObs = loggerData.DataItem as ISalinityObs;
				List<string>		oLstStatusMessages = new List<string>();

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_SalinityObs", "SalinityObs");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_SalinityObs", "SalinityObs");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.SalinityObs);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData,  ApplicationTables.SalinityObs, true);

								// The no-null extractor reports into the status list that the
								// bounds check reads after the lock is released.
								oDataRow["Salinity"] = ExtractDoubleNoNulls(oObs.Salinity, "Salinity", oLstStatusMessages);
								oDataRow["SalinityValid"] = oObs.Valid;

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_SalinityObs (1).", 51384);
						}
					}

					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_SalinityObs (2).", 51385);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers a pressure observation: one value and its Valid flag, in the Pressure and
		/// PressureValid columns.
		/// </summary>
		bool						WriteDataSetThread_PressureObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				IPressureObs		oObs = loggerData.DataItem as IPressureObs;
				List<string>		oLstStatusMessages = new List<string>();

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_PressureObs", "PressureObs");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_PressureObs", "PressureObs");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.PressureObs);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData, ApplicationTables.PressureObs, true);

								// The value and its status messages are handled exactly as in the
								// other single-value handlers.
								oDataRow["Pressure"] = ExtractDoubleNoNulls(oObs.Pressure, "Pressure", oLstStatusMessages);
								oDataRow["PressureValid"] = oObs.Valid;

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_PressureObs (1).", 51382);
						}
					}

					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_PressureObs (2).", 51383);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers a sound-speed observation with five measured values, each stored with its own
		/// validity flag.
		/// </summary>
		bool						WriteDataSetThread_SoundSpeedObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				ISoundSpeedObs		oObs = loggerData.DataItem as ISoundSpeedObs;
				List<string>		oLstStatusMessages = new List<string>();

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_SoundSpeedObs", "SoundSpeedObs");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_SoundSpeedObs", "SoundSpeedObs");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.SoundSpeedObs);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData, ApplicationTables.SoundSpeedObs, true);

								// All five values go through the no-null extractor, so one item
								// can add several messages, and the single bounds check after the
								// lock sees them together.
								oDataRow["Speed"] = ExtractDoubleNoNulls(oObs.Speed, "Speed", oLstStatusMessages);
								oDataRow["Depth"] = ExtractDoubleNoNulls(oObs.Depth, "Depth", oLstStatusMessages);
								oDataRow["Pressure"] = ExtractDoubleNoNulls(oObs.Pressure, "Pressure", oLstStatusMessages);
								oDataRow["Temperature"] = ExtractDoubleNoNulls(oObs.Temperature, "Temperature", oLstStatusMessages);
								oDataRow["Salinity"] = ExtractDoubleNoNulls(oObs.Salinity, "Salinity", oLstStatusMessages);
								// The validity properties are named ValidX on this interface but
								// are written to XValid columns, matching the single-value tables.
								oDataRow["SpeedValid"] = oObs.ValidSpeed;
								oDataRow["DepthValid"] = oObs.ValidDepth;
								oDataRow["PressureValid"] = oObs.ValidPressure;
								oDataRow["TemperatureValid"] = oObs.ValidTemperature;
								oDataRow["SalinityValid"] = oObs.ValidSalinity;

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_SoundSpeedObs (1).", 51380);
						}
					}

					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_SoundSpeedObs (2).", 51381);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers a depth observation; a DepthSD value is added only when the buffer's schema has
		/// that column.
		/// </summary>
		bool						WriteDataSetThread_DepthObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				IDepthObs			oObs = loggerData.DataItem as IDepthObs;
				List<string>		oLstStatusMessages = new List<string>();

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_DepthObs", "DepthObs");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_DepthObs", "DepthObs");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.DepthObs);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData, ApplicationTables.DepthObs, true);

								// Depth and DepthValid are always written, whatever the table
								// schema.
								oDataRow["Depth"] = ExtractDoubleNoNulls(oObs.Depth, "Depth", oLstStatusMessages);
								oDataRow["DepthValid"] = oObs.Valid;

								// Because of this column test, a buffer table without DepthSD
								// still accepts depth rows, and SD is then neither read nor
								// reported. When it is written, its status messages use the name
								// DepthSD.
								if (oDataRow.Table.Columns.Contains("DepthSD"))
								{
									oDataRow["DepthSD"] = ExtractDoubleNoNulls(oObs.SD, "DepthSD", oLstStatusMessages);
								}

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_DepthObs (1).", 51378);
						}
					}

					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_DepthObs (2).", 51379);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers a displacement observation as sway, surge and heave, each with its own validity
		/// flag.
		/// </summary>
		bool						WriteDataSetThread_DisplacementObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				IDisplacementObs	oObs = loggerData.DataItem as IDisplacementObs;
				List<string>		oLstStatusMessages = new List<string>();

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_DisplacementObs", "DisplacementObs");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_DisplacementObs", "DisplacementObs");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.DisplacementObs);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData, ApplicationTables.DisplacementObs, true);

								// All three motion values report into one status list, so a single
								// item can lead to several messages for the bounds check.
								oDataRow["Sway"] = ExtractDoubleNoNulls(oObs.Sway, "Sway", oLstStatusMessages);
								oDataRow["Surge"] = ExtractDoubleNoNulls(oObs.Surge, "Surge", oLstStatusMessages);
								oDataRow["Heave"] = ExtractDoubleNoNulls(oObs.Heave, "Heave", oLstStatusMessages);
								oDataRow["SwayValid"] = oObs.SwayValid;
								oDataRow["SurgeValid"] = oObs.SurgeValid;
								oDataRow["HeaveValid"] = oObs.HeaveValid;

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_DisplacementObs (1).", 51376);
						}
					}

					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_DisplacementObs (2).", 51377);
			}

			return	bListDataItemProcessed;
		}
		/// <summary>
		/// Buffers an acceleration observation using the same X, Y, Z and validity column layout as
		/// the velocity table.
		/// </summary>
		bool						WriteDataSetThread_AccelerationObs(ILoggerDataItem loggerData, bool bListDataItemProcessed)
		{
			try
			{
				IAccelerationObs	oObs = loggerData.DataItem as IAccelerationObs;
				List<string>		oLstStatusMessages = new List<string>();

				CheckForInvalidObsUID(oObs, "WriteDataSetThread_AccelerationObs", "AccelerationObs");
				CheckForInvalidSourceUID(oObs, "WriteDataSetThread_AccelerationObs", "AccelerationObs");

				ApplicationDataTable		oDataTable = GetApplicationDataTable(ApplicationTables.AccelerationObs);

				if (oDataTable != null)
				{
					using (oDataTable.Lock.EnterWrite(33000))
					{
						try
						{
							if ((RepositoryType == eRepositoryType.SQLServer) && (oDataTable.DataTableBuffer != null))
							{
								DataRow				oDataRow = oDataTable.DataTableBuffer.NewRow();

								SetDataRowsDataItemData(ref oDataRow, loggerData,  ApplicationTables.AccelerationObs, true);

								// Each axis goes through the no-null extractor and reports under
								// its own axis name.
								oDataRow["X"] = ExtractDoubleNoNulls(oObs.X, "X", oLstStatusMessages);
								oDataRow["Y"] = ExtractDoubleNoNulls(oObs.Y, "Y", oLstStatusMessages);
								oDataRow["Z"] = ExtractDoubleNoNulls(oObs.Z, "Z", oLstStatusMessages);
								oDataRow["XValid"] = oObs.XValid;
								oDataRow["YValid"] = oObs.YValid;
								oDataRow["ZValid"] = oObs.ZValid;

								oDataTable.DataTableBuffer.Rows.Add(oDataRow);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
							else
							if ((RepositoryType == eRepositoryType.SQLite) && (oDataTable.DataBuffer != null))
							{
								oDataTable.DataBuffer.Add(oObs);
								oDataTable.RowCount++;

								bListDataItemProcessed = true;
							}
						}
						catch (Exception oEx)
						{
							WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_AccelerationObs (1).", 51374);
						}
					}

					// As in the other measurement handlers, this runs outside the write lock, and
					// any exception it throws is caught by the outer handler.
					CheckWhetherToRaiseCheckBoundsAlarm(oDataTable, oLstStatusMessages);
				}
			}
			catch (Exception oEx)
			{
				WindowsEvent.Log(oEx, "[LOG]:[WD] Unexpected exception thrown in WriteDataSetThread_AccelerationObs (2).", 51375);
			}

			return	bListDataItemProcessed;
		}
	}
}
