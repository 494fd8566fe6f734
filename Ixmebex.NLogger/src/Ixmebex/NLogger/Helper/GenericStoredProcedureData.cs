/*
 * Describes a stored-procedure call as data: a procedure name plus an ordered list of parameter
 * descriptions, each holding a name, value, SqlDbType, size and direction. The AddParameter
 * overloads append parameters in call order, either taking a ready object or building one. The
 * list keeps that order and any duplicates. GenericDataType marks the object as a stored-procedure
 * request for code that handles the generic-data interface.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Ixmebex.NLogger.Helper
{
    [Serializable]
    public class StoredProcedureParamData : IStoredProcedureParamData
    {
        private string m_ParamName = string.Empty;
        private Object m_ParamValue;
        private SqlDbType m_ParamDataType;
        private short m_ParamDataTypeSize;
        private ParameterDirection m_ParamDirection;

        /// <summary>
        /// Leaves the name empty, the value null, the size 0, and the type and direction at their
        /// enum defaults until they are set.
        /// </summary>
        public StoredProcedureParamData()
        {
        }

        public StoredProcedureParamData(string sName, Object oValue, SqlDbType sqlType, short nSize, ParameterDirection dir)
        {
            ParamName = sName;
            ParamValue = oValue;
            ParamDataType = sqlType;
            ParamDataTypeSize = nSize;
            ParamDirection = dir;
        }
        /// <summary>
        /// Without a size argument the size is stored as 0.
        /// </summary>
        public StoredProcedureParamData(string sName, Object oValue, SqlDbType sqlType, ParameterDirection dir)
        {
            ParamName = sName;
            ParamValue = oValue;
            ParamDataType = sqlType;
            ParamDataTypeSize = 0;
            ParamDirection = dir;
        }

        public virtual string ParamName { get { return m_ParamName; } set { m_ParamName = value; } }

        public virtual Object ParamValue { get { return m_ParamValue; } set { m_ParamValue = value; } }

        public virtual SqlDbType ParamDataType { get { return m_ParamDataType; } set { m_ParamDataType = value; } }

        public virtual short ParamDataTypeSize { get { return m_ParamDataTypeSize; } set { m_ParamDataTypeSize = value; } }

        public virtual ParameterDirection ParamDirection { get { return m_ParamDirection; } set { m_ParamDirection = value; } }
    }


    [Serializable]
    public class GenericStoredProcedureData : IGenericStoredProcedureData
    {
        private string m_StoredProcedureName = string.Empty;
        private List<IStoredProcedureParamData> m_Params;

        /// <summary>
        /// Both constructors create an empty list, so AddParameter can be called right away.
        /// </summary>
        public GenericStoredProcedureData()
        {
            m_StoredProcedureName = string.Empty;
            m_Params = new List<IStoredProcedureParamData>();
        }

        public GenericStoredProcedureData(string sName)
        {
            m_StoredProcedureName = sName;
            m_Params = new List<IStoredProcedureParamData>();
        }

        /// <summary>
        /// The parameter is stored as given, with no null or duplicate-name check.
        /// </summary>
        public virtual void AddParameter(IStoredProcedureParamData param)
        {
            try
            {
                m_Params.Add(param);
            }
            catch (Exception)
            {
            }
        }

        public virtual void AddParameter(string name, Object val, SqlDbType type, short size, ParameterDirection dir)
        {
            try
            {
                m_Params.Add(new StoredProcedureParamData(name, val, type, size, dir));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like the sized overload but stores size 0, through the four-argument
        /// StoredProcedureParamData constructor.
        /// </summary>
        public virtual void AddParameter(string name, Object val, SqlDbType type, ParameterDirection dir)
        {
            try
            {
                m_Params.Add(new StoredProcedureParamData(name, val, type, dir));
            }
            catch (Exception)
            {
            }
        }

        #region IGenericData Members
        /// <summary>
        /// Fixed tag that lets a consumer of the generic-data interface recognize a
        /// stored-procedure request.
        /// </summary>
        public virtual eGenericDataType GenericDataType { get { return eGenericDataType.SotredProcedure; } }
        #endregion

        public virtual string StoredProcedureName { get { return m_StoredProcedureName; } set { m_StoredProcedureName = value; } }

        /// <summary>
        /// Returns the live list, so changes made through it are seen by the AddParameter overloads
        /// too; the setter replaces the list outright.
        /// </summary>
        public virtual List<IStoredProcedureParamData> Params { get { return m_Params; } set { m_Params = value; } }
    }
}
