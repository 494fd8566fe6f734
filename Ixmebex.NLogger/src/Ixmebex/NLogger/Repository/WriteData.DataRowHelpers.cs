/*
 * Fills ADO.NET data rows with identifiers and timestamps taken from logged data items, turning
 * missing identifiers into -1 or DBNull and doubles that SQL Server cannot hold into storable
 * values. Checks on identifiers and dates report each failure as a FailedLogger event through
 * m_AlarmEventMgrs, which is null until the LoggerAlarmAndEvents setter runs, so every raise first
 * checks for it. Bound failures are collected in a caller's list and turned into one bounds-check
 * alarm per bucket. Counters, limits and the SQLite lock are static and so shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlTypes;

using LoggerRepository;

using Ixmebex.NLogger;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.EventModel;
using Ixmebex.UID;



namespace Ixmebex.NLogger.Repository
{
   public partial class WriteData : Ixmebex.EverlastingMarshalByRefObject, IWriteData, IWriteDataConfig
   {
      // Member Variables
      private static int m_nConnections = 0;

      private static int m_nBulkInserts = 0;
      /// <summary>
      /// One lock object for every WriteData instance and every derived class, so code that locks
      /// on it is serialized across all of them, not just within one instance.
      /// </summary>
      protected static readonly Object _SQLiteLock = new Object();

      /// <summary>
      /// The record time each item buffered for a SQLite log was logged against; the SQLite
      /// buffers hold the items alone, and the bulk insert stamps their rows with it.
      /// </summary>
      private readonly System.Runtime.CompilerServices.ConditionalWeakTable<IDataItem, CommonTime> m_SQLiteRecordTimes = new System.Runtime.CompilerServices.ConditionalWeakTable<IDataItem, CommonTime>();

      private static long LastRowID(string sTableName, SQLiteConnection con, SQLiteTransaction tra)
      {
         using (SQLiteCommand cmd = new SQLiteCommand("SELECT IFNULL(MAX(rowid), 0) FROM [" + sTableName + "];", con, tra))
         {
            return Convert.ToInt64(cmd.ExecuteScalar());
         }
      }

      private void KeepSQLiteRecordTime(ILoggerDataItem loggerData)
      {
         if (RepositoryType == eRepositoryType.SQLite)
         {
            m_SQLiteRecordTimes.Remove(loggerData.DataItem);
            m_SQLiteRecordTimes.Add(loggerData.DataItem, loggerData.CommonTime);
         }
      }

      /// <summary>
      /// Static like the counters around it, so the count and the limit of three apply to all
      /// instances together, and the public properties change them for every instance at once.
      /// </summary>
      private static short m_nRepeatDatabaseCreationCount = 0;
      private static short m_nAllowedRepeatDatabaseCreationCount = 3;

      private static short m_nAllowedMissedUpdateTimeOutCount = 6;

      #region Private Functions
      #region Alarm Functions
      private void ClearAllFailedToCreateEmptyDataTableAlarm()
      {
         try
         {
            if (m_AlarmEventMgrs != null)
            {
               // Entries pair a key with an alarm value; every entry with a non-null value is
               // cleared using the same alarm code, and entries with null values are skipped.
               if (m_FailedDataTableCreationAlarm.Count > 0)
               {
                  //Iterate thru each alarm and clear it.
                  foreach (var item in m_FailedDataTableCreationAlarm)
                  {
                     if (item.Value != null)
                     {
                        // Now Clear the Alarm.
                        int nAlarmCode = 5012;
                        this.m_AlarmEventMgrs.ClearAlarm(item.Value, item.Key, nAlarmCode);
                     }
                  }

                  // Emptying the collection afterwards means a second call clears nothing again
                  // until new failures are recorded.
                  m_FailedDataTableCreationAlarm.Clear();
               }
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when raising alarm for failing to create a Data Table buffer.", 51428);
         }
      }

      #endregion

      #region Test Functions

      /// <summary>
      /// Returns true only when the item is non-null and has an ObsUID. A null item returns false
      /// without raising an event, and a missing ObsUID returns false and raises one FailedLogger
      /// event that names the calling method and the data item.
      /// </summary>
      private bool CheckForInvalidObsUID(IDataItem test, string sMethod, string sDataItem)
      {
         bool bResult = false;

         if (test != null)
         {
            if (test.ObsUID == null)
            {
               string sMsg = string.Format("LoggerRepositorys {0} persistence of {1} experienced invalid ObsUID", sMethod, sDataItem);

               if (this.m_AlarmEventMgrs != null)
               {
                  this.m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, sMsg, false));
               }
            }
            else
            {
               bResult = true;
            }
         }

         return bResult;
      }

      /// <summary>
      /// Same pattern as the ObsUID check, applied to SourceUID.
      /// </summary>
      private bool CheckForInvalidSourceUID(IDataItem test, string sMethod, string sDataItem)
      {
         bool bResult = false;

         if (test != null)
         {
            if (test.SourceUID == null)
            {
               string sMsg = string.Format("LoggerRepositorys {0} persistence of {1} experienced invalid SourceUID", sMethod, sDataItem);

               if (this.m_AlarmEventMgrs != null)
               {
                  this.m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, sMsg, false));
               }
            }
            else
            {
               bResult = true;
            }
         }

         return bResult;
      }

      /// <summary>
      /// Same pattern as the ObsUID check, applied to AssocUID.
      /// </summary>
      private bool CheckForInvalidAssocUID(IDataItem test, string sMethod, string sDataItem)
      {
         bool bResult = false;

         if (test != null)
         {
            if (test.AssocUID == null)
            {
               string sMsg = string.Format("LoggerRepositorys {0} persistence of {1} experienced invalid AssocUID", sMethod, sDataItem);

               if (this.m_AlarmEventMgrs != null)
               {
                  this.m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, sMsg, false));
               }
            }
            else
            {
               bResult = true;
            }
         }

         return bResult;
      }

      /// <summary>
      /// Unlike the item checks, this takes the identifier itself, so a null argument is always
      /// reported as an event rather than passed over silently.
      /// </summary>
      private bool CheckForInvalidUID(BaseUID uidtest, string sMethod, string sUIDVar)
      {
         bool bResult = false;

         if (uidtest == null)
         {
            string sMsg = string.Format("LoggerRepositorys {0} experienced invalid {1}", sMethod, sUIDVar);

            if (this.m_AlarmEventMgrs != null)
            {
               this.m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, sMsg, false));
            }
         }
         else
         {
            bResult = true;
         }

         return bResult;
      }

      /// <summary>
      /// Validity comes entirely from isValidSqlDate. The event text names the data type when one
      /// is given, otherwise it speaks of a PtpDateTime.
      /// </summary>
      private bool CheckForValidPTPDateTime(CommonTime timestamp, string sMethod, string sDataType = "")
      {
         bool bResult = isValidSqlDate(timestamp);

         if (bResult == false)
         {
            string sMsg = "";

            if (string.IsNullOrEmpty(sDataType))
            {
               sMsg = string.Format("LoggerRepositorys {0} experienced an invalid PtpDateTime", sMethod);
            }
            else
            {
               sMsg = string.Format("LoggerRepositorys {0} experienced an invalid DateTime for data type {1}", sMethod, sDataType);
            }

            if (this.m_AlarmEventMgrs != null)
            {
               this.m_AlarmEventMgrs.RaiseEvent(new Event(null, null, null, eEventType.Error, sMsg, false));
            }
         }

         return bResult;
      }

      #endregion



      #region Data Extractions From DataRows

      /// <summary>
      /// Returns DBNull.Value for a missing identifier so the column stores SQL NULL; the NoNulls
      /// variants below return -1 instead, for columns that must always hold a number.
      /// </summary>
      private object ExtractUIDValueAllowingNulls(BaseUID uidValue)
      {
         if (uidValue != null)
         {
            return uidValue.Value;
         }

         return DBNull.Value;
      }

      private long ExtractUIDValueNoNulls(BaseUID uidValue)
      {
         if (uidValue != null)
         {
            return uidValue.Value;
         }

         return -1;
      }

      /// <summary>
      /// The type column holds GetStaticHashCode of the identifier, not its value.
      /// </summary>
      private object ExtractUIDTypeAllowingNulls(BaseUID uidValue)
      {
         if (uidValue != null)
         {
            return uidValue.GetStaticHashCode();
         }

         return DBNull.Value;
      }

      private int ExtractUIDTypeNoNulls(BaseUID uidValue)
      {
         if (uidValue != null)
         {
            return uidValue.GetStaticHashCode();
         }

         return -1;
      }

      private double ExtractDoubleNoNulls(double dValue, string sVarName, List<string> FailedVarList)
      {
         // NaN returns this value directly without calling CheckBounds, so no entry is added to
         // FailedVarList for it; any other input goes through CheckBounds and may be clamped and
         // recorded.
         double dRtnValue = (double)SqlDouble.MinValue / 2;

         if (!double.IsNaN(dValue))
         {
            dRtnValue = CheckBounds(dValue, sVarName, FailedVarList);
         }

         return dRtnValue;
      }

      private object ExtractDoubleAllowingNulls(double dValue, string sVarName, List<string> FailedVarList)
      {
         object oRtnValue = DBNull.Value;

         if (!double.IsNaN(dValue)) // Check for Not a Number (NaN)
         {
            oRtnValue = CheckBounds(dValue, sVarName, FailedVarList);
         }

         return oRtnValue;
      }

      private DateTime ExtractTimeStampNoNulls(ILoggerDataItem loggerData)
      {
         // A date that fails the check is stored as SqlDateTime.MinValue, so the row can still be
         // written. The method name passed is empty, so the event text has a blank where the
         // method would be.
         var oRtnValue = SqlDateTime.MinValue.Value;

         if (CheckForValidPTPDateTime(loggerData.CommonTime, "", loggerData.DataItem.GetType().Name))
         {
            oRtnValue = loggerData.CommonTime.DateTime;
         }

         return oRtnValue;
      }

      private long ExtractTimeStampTicksNoNulls(CommonTime commonTime)
      {
         long lRtnValue = 0;

         // Must write commontime ticks because it never has 2 components to calc it fromso 
         //  you will get a number that represents dhours mins secds and millis if you dont.
         lRtnValue = commonTime.Ticks;
         
         return lRtnValue;
      }

      private long ExtractTimeStampTicksNoNulls(InstrumentTime instrTime)
      {
         long lRtnValue = 0;

         lRtnValue = instrTime.Ticks;

         return lRtnValue;
      }

      private long ExtractTimeOriginatorNoNulls(InstrumentTime instrTime)
      {
         long lRtnValue = 0;

         // Originator is cast to long so it fits the Int64 TimeOriginatorUID column.
         lRtnValue = (long)instrTime.Originator;

         return lRtnValue;
      }

      /// <summary>
      /// Writes four named columns; a row lacking any of them makes the DataRow indexer throw,
      /// which SetDataRowsDataItemData catches and logs.
      /// </summary>
      private void SetTimeRowsDataItemData(ref DataRow DR, ILoggerDataItem loggerData)
      {
         // Handle DateTime
         DR["TimeStamp"]                 = ExtractTimeStampNoNulls(loggerData);
         DR["CommonTimeStampTicks"]      = ExtractTimeStampTicksNoNulls(loggerData.CommonTime);
         DR["InstrumentTimeStampTicks"]  = ExtractTimeStampTicksNoNulls(loggerData.DataItem.TimeStamp);
         DR["TimeOriginatorUID"]         = ExtractTimeOriginatorNoNulls(loggerData.DataItem.TimeStamp);
      }

      private bool SetDataRowsDataItemData(ref DataRow DR, ILoggerDataItem loggerData, ApplicationTables eAppTable, bool bIncludeFixNumber = false)
      {
         bool bResult = false;

         IDataItem dataItem = loggerData.DataItem;

         try
         {
            if (DR != null && dataItem != null)
            {
               // ObsUID and SourceUID fall back to -1 when missing, while ParentUID and AssocUID
               // may be stored as NULL.
               DR["ObsUID"]                       = ExtractUIDValueNoNulls(dataItem.ObsUID);

               DR["SourceUID"]                    = ExtractUIDValueNoNulls(dataItem.SourceUID);
               DR["SourceUIDType"]                = ExtractUIDTypeNoNulls(dataItem.SourceUID);

               DR["ParentUID"]                    = ExtractUIDValueAllowingNulls(dataItem.ParentUID);
               DR["ParentUIDType"]                = ExtractUIDTypeAllowingNulls(dataItem.ParentUID);

               // Rows for RFMParentOffsetUpdate never get an AssocUID value written here.
               if (eAppTable != ApplicationTables.RFMParentOffsetUpdate)
               {
                  DR["AssocUID"]                     = ExtractUIDValueAllowingNulls(dataItem.AssocUID);
               }

               SetTimeRowsDataItemData(ref DR, loggerData);

               // FixNumber is written only when the table has that column, so one method can serve
               // tables with and without it.
               if (DR.Table.Columns.Contains("FixNumber"))
               {
                  DR["FixNumber"] = dataItem.FixNumber;
               }

               bResult = true;
            }
         }
         catch (Exception ex)
         {
            bResult = false;
            WindowsEvent.Log(ex);
         }

         return bResult;
      }

      /// <summary>
      /// Prevents Infinity or Nan from getting to database.
      /// </summary>
      /// <param name="value">Value under test</param>
      /// <param name="sVarName">passed in value name portion of database field</param>
      /// <returns>Returns value within bounds</returns>
      private double CheckBounds(double value, string sVarName, List<string> FailedVarList)
      {
         // Example for a field named Depth: NaN gives SqlDouble.MinValue/2 and adds "Depth(NaN)";
         // negative infinity gives SqlDouble.MinValue and adds "Depth(IsNegativeInfinity)"; 1e-310
         // becomes 0 and adds nothing; 42.5 passes through unchanged.
         try
         {
            double dSingleLowMark = 2.23e-308; // In EXCEL the single precision set is -Number:2.225074E-308 ... +Number: = 1.175494E-38
            double dSingleLowMarkNeg = -2.23e-308; // On the opposit side of the Zero Axis same as above.

            // NaN and the infinities are tested before any cast to SqlDouble, because SqlDouble
            // cannot represent them and the cast would throw instead of reaching a branch.
            if (double.IsNaN(value))
            {
               value = (double)SqlDouble.Divide(SqlDouble.MinValue, 2);
               FailedVarList.Add(sVarName + "(NaN)");
            }
            else if (double.IsNegativeInfinity(value))
            {
               value = (double)SqlDouble.MinValue;
               FailedVarList.Add(sVarName + "(IsNegativeInfinity)");
            }
            else if (double.IsPositiveInfinity(value))
            {
               value = (double)SqlDouble.MaxValue;
               FailedVarList.Add(sVarName + "(IsPositiveInfinity)");
            }
            else if ((SqlDouble)value > SqlDouble.MaxValue)
            {
               value = (double)SqlDouble.MaxValue;
               FailedVarList.Add(sVarName + "(>MaxValue)");
            }
            else if ((SqlDouble)value < SqlDouble.MinValue)
            {
               value = (double)SqlDouble.MinValue;
               FailedVarList.Add(sVarName + "(<MinValue)");
            }
            else if (value > 0 && value < dSingleLowMark)
            {
               value = 0;
            }
            else if (value < 0 && value > dSingleLowMarkNeg)
            {
               value = 0;
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex, "[LOG]:[WD] Unexpected exception thrown when calling CheckBounds.");
            // Any unexpected error stores 0 rather than the original value.
            value = 0;
         }

         return value;
      }

      private void CheckWhetherToRaiseCheckBoundsAlarm(ApplicationDataTable bucket, List<string> FailedVarList)
      {
         if (bucket != null && FailedVarList != null)
         {
            if (FailedVarList.Count > 0)
            {
               // Create/Declare/Initialize Build up in StringBuilder as generally this is done more in refernce to several other places in code.
               bucket.NewBoundsCheckError = true;

               {
                  // Only the first failure set for a bucket builds alarm text; while
                  // BoundsCheckAlarm is set, later failures only set the flag.
                  if (bucket.BoundsCheckAlarm == null)
                  {
                     StringBuilder sbOut = new StringBuilder();

                     string sConjunctive = string.Empty;
                     // Joins names as a sentence: ["Depth(NaN)", "Heading(>MaxValue)",
                     // "Speed(NaN)"] gives "Depth(NaN), Heading(>MaxValue) and Speed(NaN)", and a
                     // single name appears on its own.
                     for (int nIndex = 1; nIndex <= FailedVarList.Count; nIndex++)
                     {
                        string sWhichDataFld = FailedVarList[nIndex - 1];

                        if (nIndex > 1)
                        {
                           if (FailedVarList.Count == nIndex)
                              sConjunctive = " and ";
                           else
                              sConjunctive = ", ";
                        }

                        sbOut.Append(sConjunctive + sWhichDataFld);
                     }

                     // Raise Alarm here
                     RaiseBoundsCheckAlarm(bucket, sbOut.ToString());
                  }
               }
            }
         }
      }

      /// <summary>
      /// A null identifier stores DefVal instead of its value.
      /// </summary>
      private void SetDataRow(DataRow DR, string sColumn, BaseUID Val, Int64 DefVal)
      {
         if (Val != null)
            DR[sColumn] = Val.Value;
         else
            DR[sColumn] = DefVal;
      }

      /// <summary>
      /// int.MinValue marks "no value" here and is replaced by DefVal; any other integer, including
      /// 0 or negatives, is stored as given.
      /// </summary>
      private void SetDataRow(DataRow DR, string sColumn, Int32 Val, Int32 DefVal)
      {
         if (Val != int.MinValue)
            DR[sColumn] = Val;
         else
            DR[sColumn] = DefVal;
      }


      #endregion

      #endregion

      #region public functions/properties

      /// <summary>
      /// Write-only; until it is set, all checks still return their results but raise no events.
      /// </summary>
      public IAlarmsAndEvents LoggerAlarmAndEvents
      {
         set { m_AlarmEventMgrs = value; }
      }

      public ReadData LoadData
      {
         get { return this.m_LoadData; }
         set { this.m_LoadData = value; }
      }

      public IRepositoryDetails Repositorydetails
      {
         get { return m_Repository; }
         // The cast means only a RepositoryDetails instance is accepted, and a different
         // IRepositoryDetails implementation throws InvalidCastException. The connection string is
         // rebuilt on every set, so this must be assigned before any database work.
         set
         {
            m_Repository = (RepositoryDetails)value;
            CreateConnectionString();
         }
      }
      public string NotifyDatabase
      {
         get { return m_NotifyDatabase; }
         set { m_NotifyDatabase = value; }
      }

      public bool ReadOnly
      {
         get { return m_bReadOnly; }
         set { m_bReadOnly = value; }
      }

      public bool JobClosing
      {
         get { return m_bJobClosing; }
         set { m_bJobClosing = value; }
      }

      /// <summary>
      /// Backed by a static field, so setting it through one instance changes the limit for all
      /// instances.
      /// </summary>
      public Int16 AllowedMissedUpdateTimeOutCount
      {
         get { return m_nAllowedMissedUpdateTimeOutCount; }
         set { m_nAllowedMissedUpdateTimeOutCount = value; }
      }

      public Int16 AllowedRepeatDatabaseCreationCount
      {
         get { return m_nAllowedRepeatDatabaseCreationCount; }
         set { m_nAllowedRepeatDatabaseCreationCount = value; }
      }

      public eRepositoryType RepositoryType
      {
         get { return m_eRepositoryType; }
         set { m_eRepositoryType = value; }
      }
      #endregion
   }
}
