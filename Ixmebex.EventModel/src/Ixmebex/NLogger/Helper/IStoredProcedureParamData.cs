/*
 * One parameter of a stored-procedure call: name, value, SQL type and size, and direction.
 */
using System;
using System.Data;

namespace Ixmebex.NLogger.Helper
{
    public interface IStoredProcedureParamData
    {
        string ParamName { get; set; }

        Object ParamValue { get; set; }

        SqlDbType ParamDataType { get; set; }

        short ParamDataTypeSize { get; set; }

        ParameterDirection ParamDirection { get; set; }
    }
}
