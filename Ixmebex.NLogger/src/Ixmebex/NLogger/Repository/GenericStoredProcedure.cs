/*
 * Runs a SQL Server stored procedure built from an IGenericStoredProcedureData name and parameter
 * list, then collects the values of every non-input parameter after the call. Each call appends
 * one row of those values to the caller's RetrievedData. On the last repository the rows are fired
 * to RxDataHandler with the completion flag, and the caller's list is then set to null. SQLite
 * repositories are accepted but do nothing and report 0.
 */
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Helper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;

namespace Ixmebex.NLogger.Repository
{
    [Serializable]
    internal class GenericStoredProcedure : DataItemLog
    {
        #region Constructors
        /// <summary>
        /// A non-null handler is subscribed so that the collected output rows reach the caller when
        /// the last repository has been run.
        /// </summary>
        public GenericStoredProcedure(IRepositoryDetails repository, BaseSuperDelegate receivedDataHandler)
            : base(repository)
        {
            // Assign the data receieved delegate if one has been supplied by the caller
            if (receivedDataHandler != null)
                RxDataHandler.SubscribeTo(receivedDataHandler, 0);
        }

        public GenericStoredProcedure(SQLiteConnection sqliteCon, SQLiteTransaction sqliteTran)
            : base(sqliteCon, sqliteTran) { }
        #endregion

        /// <summary>
        /// ReadData()
        /// Run the specified stored procedure in the repository and write its output values into a List.
        /// </summary>
        /// <returns>Int32. The number of records read from the repository.</returns>
        /// <param name="SPData">IGenericStoredProcedureData. The stored procedure name and its parameters.</param>
        /// <param name="bLastRepository">Boolean. Indicates if the repository to read is the last in the sequence.</param>
        /// <param name="RetrievedData">List<List<object>>. Output data. The values of the non-input parameters.</param>
        public int ReadData(IGenericStoredProcedureData SPData, bool bLastRepository, ref List<List<object>> RetrievedData)
        {
            int nData;
            try
            {
                switch (RepositoryType)
                {
                    case eRepositoryType.SQLServer:
                        nData = ReadSQLServerData(SPData, bLastRepository, ref RetrievedData);
                        break;
                    case eRepositoryType.SQLite:
                        // Stored procedures run only on SQL Server; a SQLite repository yields 0
                        // and leaves RetrievedData untouched.
                        nData = 0; 
                        break;
                    default:
                        nData = 0;
                        break;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when reading data.", 51697);
                nData = 0;
            }
            return nData;
        }

        #region SQLServer Methods
        /// <summary>
        /// ReadSQLServerData()
        /// Run the stored procedure against the SQLServer repostory.
        /// </summary>
        /// <returns>Int32. The number of records read from the repository.</returns>
        /// <param name="SPData">IGenericStoredProcedureData. The stored procedure name and its parameters.</param>
        /// <param name="bLastRepository">Boolean. Indicates if this is the last repository to read from.</param>
        /// <param name="RetrievedData">List<List<object>>. Output data. The values of the non-input parameters.</param>
        private int ReadSQLServerData(IGenericStoredProcedureData SPData, bool bLastRepository, ref List<List<object>> RetrievedData)
        {
            int nData = 0;

            // Has RetrievedData been initialised?
            int nPreviousDataCount = 0;
            if (RetrievedData != null)
                nPreviousDataCount = RetrievedData.Count;

            // One list per call. It becomes a single row of RetrievedData that holds the output
            // values in parameter order.
            List<object> parameterValues = new List<object>();

            try
            {
                using (Connection = new SqlConnection(ConnectionString))
                {
                    Command = new SqlCommand();

                    if (Connection != null && Command != null)
                    {
                        Command.Connection = Connection;
                        Command.CommandType = System.Data.CommandType.StoredProcedure;

                        Command.CommandText = SPData.StoredProcedureName;
                        Command.CommandTimeout = 60;

                        foreach (IStoredProcedureParamData item in SPData.Params)
                        {
                            SqlParameter param = null;
                            // A size is given only for the string and binary types, since SqlClient
                            // needs a size on variable-length parameters that return values. The
                            // other types use the constructor without a size.
                            if (item.ParamDataType == SqlDbType.NVarChar || item.ParamDataType == SqlDbType.NChar || item.ParamDataType == SqlDbType.NText
                                || item.ParamDataType == SqlDbType.VarChar || item.ParamDataType == SqlDbType.Char || item.ParamDataType == SqlDbType.VarBinary)
                            {
                                param = new SqlParameter(item.ParamName, item.ParamDataType, (int)item.ParamDataTypeSize);
                            }
                            else
                            {
                                param = new SqlParameter(item.ParamName, item.ParamDataType);
                            }
                            // The direction comes from the caller, so Output, InputOutput and
                            // ReturnValue parameters are all read back after execution.
                            param.Direction = item.ParamDirection;
                            param.Value = item.ParamValue;
                            Command.Parameters.Add(param);
                        }

                        // Open the connection and issue the SQL request
                        try
                        {
                            Connection.Open();
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when ReadSQLServerData() when trying to Open a Connection.", 51697);
                        }

                        // ExecuteNonQuery discards any result set; only the parameter values are
                        // read afterwards.
                        Command.ExecuteNonQuery();

                        // Example: parameters @id (Input), @name (Output) and @rc (ReturnValue)
                        // give a row of [name value, rc value], in the order they were added.
                        IEnumerator enumerator = Command.Parameters.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            SqlParameter param = (SqlParameter)enumerator.Current;
                            // Skip the input parameters
                            if(param != null && param.Direction != ParameterDirection.Input)
                            {
                                parameterValues.Add(param.Value);
                            }
                        }

                        if (RetrievedData == null)
                            RetrievedData = new List<List<object>>();

                        RetrievedData.Add(parameterValues);

                        // Use a secondary data event to signal that we have read all data from the last repository in the sequence.
                        if (RxDataHandler != null)
                        {
                            if (bLastRepository)
                            {
                                ReceivedGenericDataEventArgs e = new ReceivedGenericDataEventArgs(RetrievedData, true);
                                RxDataHandler.Fire(this, e);

                                // Because RetrievedData is a ref parameter, the caller's variable
                                // also becomes null, and the count below is skipped, so a call for
                                // the last repository returns 0.
                                RetrievedData = null;
                            }

                            // Otherwise each call adds one row. With 2 rows on entry, Count
                            // becomes 3 and 3 - 2 = 1 is returned.
                            if (RetrievedData != null)
                                nData += (RetrievedData.Count - nPreviousDataCount);
                        }
                    }

                    Connection.Close();
                }
            }
            catch (Exception e)
            {
                // An exception from ExecuteNonQuery comes here before any row is added, so
                // RetrievedData is unchanged and 0 is returned.
                WindowsEvent.Log(e, "[LOG]:[EL] Unexpected exception thrown when reading data.", 51697);
                nData = 0;
            }
            return nData;
        }
        #endregion

    }
}
