/*
 * A generic read that calls a stored procedure by name with its parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Ixmebex.NLogger.Helper
{
    public interface IGenericStoredProcedureData : IGenericData
    {
        string StoredProcedureName { get; set; }

        List<IStoredProcedureParamData> Params { get; set; }

        void AddParameter(IStoredProcedureParamData param);

        void AddParameter(string name, Object val, SqlDbType type, short size, ParameterDirection dir);

        void AddParameter(string name, Object val, SqlDbType type, ParameterDirection dir);
    }
}
