/*
 * Builds SQL text that fetches the XML column of a log table for SQL Server or SQLite, optionally
 * limited by time, and collects XPath expressions to apply to the fetched XML. A single range is
 * turned into a query at once and stored in XmlDataQuery. A list of ranges is only stored in Legs
 * and is turned into one query later by GetLegsSelect, which reads XMLTable, XMLColumn and
 * RepositoryType from the same object. All SQL is built by formatting the given names and time
 * literals into strings.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;

namespace Ixmebex.NLogger.Helper
{
    [Serializable]
    public class GenericXPathQueriedXMLData : IGenericXPathQueriedXMLData
    {
        /// <summary>
        /// Holds the finished single-range SQL. It stays unchanged when the table or column is
        /// missing, and the legs overload empties it.
        /// </summary>
        private string m_sXmlDataQuery = string.Empty;
        private string m_sXMLColumn = string.Empty;
        private string m_sXMLTable = string.Empty;
        /// <summary>
        /// XPath expressions collected by AddXPathQuery; only non-empty strings are added.
        /// </summary>
        private List<string> m_XPathQueries;

        /// <summary>
        /// Decides how date literals are written and how the one-row limit is expressed in the SQL.
        /// </summary>
        private eRepositoryType m_eRepositoryType = eRepositoryType.SQLServer;
        /// <summary>
        /// Null until the legs overload of AddXmlDataQuery or the setter assigns it.
        /// </summary>
        private List<IFromToDateTime> m_Legs;

        public GenericXPathQueriedXMLData(eRepositoryType RepType)
        {
            RepositoryType = RepType;
            m_sXmlDataQuery = string.Empty;
            m_sXMLColumn = string.Empty;
            m_XPathQueries = new List<string>();
        }

        /// <summary>
        /// RepositoryType is set first because AddXmlDataQuery reads it to format the date
        /// literals.
        /// </summary>
        public GenericXPathQueriedXMLData(eRepositoryType RepType, string sTable, string sXmlColumnName, CommonTime qpcFrom, CommonTime qpcTo)
        {
            RepositoryType = RepType;
            AddXmlDataQuery(sTable, sXmlColumnName, qpcFrom, qpcTo);
            m_sXMLColumn = sXmlColumnName;
            m_XPathQueries = new List<string>();
        }

        /// <summary>
        /// Fetches every row of the XML column. Unlike the ranged overload it does not record
        /// XMLTable or XMLColumn, and an empty argument leaves any earlier query in place.
        /// </summary>
        public virtual void AddXmlDataQuery(string sTable, string sXMLColumn)
        {
            if (!string.IsNullOrEmpty(sTable) && !string.IsNullOrEmpty(sXMLColumn))
            {
                m_sXmlDataQuery = string.Format("SELECT {0} FROM {1}", sXMLColumn, sTable);
            }
        }

        /// <summary>
        /// CommonTime.MinValue marks an open bound, which gives four cases: no bounds, lower only,
        /// upper only, or both. Table and column are stored even when one of them is empty, but in
        /// that case no query is built and the previous XmlDataQuery remains.
        /// </summary>
        public virtual void AddXmlDataQuery(string sTable, string sXMLColumn, CommonTime qpcFrom, CommonTime qpcTo)
        {
            XMLColumn = sXMLColumn;
            XMLTable = sTable;
            if (!string.IsNullOrEmpty(sTable) && !string.IsNullOrEmpty(sXMLColumn))
            {
                if (qpcFrom == CommonTime.MinValue && qpcTo == CommonTime.MinValue)
                {
                    m_sXmlDataQuery = string.Format("SELECT {0} FROM {1}", sXMLColumn, sTable);
                }
                else if (qpcFrom != CommonTime.MinValue && qpcTo == CommonTime.MinValue)
                {
                    // Lower bound only: the latest record at or before From, followed by every
                    // record from From on.
                    string sFrom = GetDateTimeCompare(qpcFrom, RepositoryType);
                    m_sXmlDataQuery = GetSelectFrom(sTable, sXMLColumn, sFrom);
                }
                else if (qpcFrom == CommonTime.MinValue && qpcTo != CommonTime.MinValue)
                {
                    // Upper bound only: every record up to To, followed by the earliest record at
                    // or after To.
                    string sTo = GetDateTimeCompare(qpcTo, RepositoryType);
                    m_sXmlDataQuery = GetSelectTo(sTable, sXMLColumn, sTo);
                }
                else if (qpcFrom != CommonTime.MinValue && qpcTo != CommonTime.MinValue)
                {
                    string sFrom = GetDateTimeCompare(qpcFrom, RepositoryType);
                    string sTo = GetDateTimeCompare(qpcTo, RepositoryType);
                    // Leg number 1 suffixes the derived-table aliases, matching the first leg that
                    // GetLegsSelect would build.
                    m_sXmlDataQuery = GetSelectFromTo(sTable, sXMLColumn, sFrom, sTo, 1);
                }
            }
        }

        /// <summary>
        /// Only stores the ranges; the SQL is built by passing them to GetLegsSelect. XmlDataQuery
        /// is emptied so an earlier single-range query is not reused.
        /// </summary>
        public virtual void AddXmlDataQuery(string sTable, string sXMLColumn, List<IFromToDateTime> legs)
        {
            m_sXmlDataQuery = string.Empty;
            XMLColumn = sXMLColumn;
            XMLTable = sTable;
            Legs = legs;
        }

        public virtual void AddXPathQuery(string sXPathQuery)
        {
            if (!string.IsNullOrEmpty(sXPathQuery))
            {
                m_XPathQueries.Add(sXPathQuery);
            }
        }

        /// <summary>
        /// Returns the bound as a literal comparable with the TimeStamp column. SQL Server gets a
        /// quoted yyyyMMdd HH:mm:ss.FFF string, SQLite gets a Datetime() call on a yyyy-MM-dd
        /// HH:mm:ss.FFF string, and any other type gets an empty string.
        /// </summary>
        private string GetDateTimeCompare(CommonTime fromto, eRepositoryType eRepType = eRepositoryType.SQLServer)
        {
            string sFromTo = "";
            if (eRepType == eRepositoryType.SQLServer)
            {
                sFromTo = string.Format("'{0}'", fromto.ToString("yyyyMMdd HH:mm:ss.FFF"));
            }
            else if (eRepType == eRepositoryType.SQLite)
            {
                sFromTo = string.Format("Datetime('{0}')", fromto.ToString("yyyy-MM-dd HH:mm:ss.FFF"));
            }

            return sFromTo;
        }

        /// <summary>
        /// Exactly one limit is filled: SQL Server gets "TOP 1 " for before the column list,
        /// SQLite gets "LIMIT 1 " for after ORDER BY, and the other becomes an empty string.
        /// Any other repository type gets two empty strings.
        /// </summary>
        private void GetTopAndLimit(out string sTop, out string sLimit)
        {
            sTop = string.Empty;
            sLimit = string.Empty;
            if (RepositoryType == eRepositoryType.SQLServer)
            {
                sTop = "TOP 1 ";
            }
            else if (RepositoryType == eRepositoryType.SQLite)
            {
                sLimit = "LIMIT 1 ";
            }
        }

        private string GetSelectFrom(string sTable, string sXMLColumn, string sFrom)
        {
            string sLeg = "";
            try
            {
                string sTop, sLimit;
                GetTopAndLimit(out sTop, out sLimit);
                // The first derived table keeps one of the records at or before the bound in
                // descending time order, which is the closest one at or below it.
                sLeg = string.Format(
                                        "Select * " +
                                        "FROM " +
                                        "( " +
                                        "SELECT {3}{0} " +
                                        "from {1} " +
                                        "where [TimeStamp] <= {2} " +
                                        "order by [TimeStamp] DESC {4}) as FirstXMLField " +
                                        "UNION ALL " +
                                        "Select * " +
                                        "FROM " +
                                        "(" +
                                            "Select {0} " +
                                            "from {1} " +
                                            "where ([TimeStamp] >= {2})" +
                                        ") as XMLFieldsWithin ",
                                        sXMLColumn, sTable, sFrom,
                                        sTop, sLimit
                                   );
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return sLeg;
        }

        private string GetSelectTo(string sTable, string sXMLColumn, string sTo)
        {
            string sLeg = "";
            try
            {
                string sTop, sLimit;
                GetTopAndLimit(out sTop, out sLimit);
                // The last derived table sorts ascending from the upper bound and keeps one, the
                // closest record at or after it.
                sLeg = string.Format(
                                        "Select * " +
                                        "FROM " +
                                        "(" +
                                            "Select {0} " +
                                            "from {1} " +
                                            "where ([TimeStamp] <= {2}) " +
                                        ") as XMLFieldsWithin " +
                                        "UNION ALL " +
                                        "Select * " +
                                        "FROM " +
                                        "(" +
                                        "Select {3}{0} " +
                                        "from {1} " +
                                        "where [TimeStamp] >= {2} " +
                                        "order by [TimeStamp] ASC {4}) as LastXMLField",
                                        sXMLColumn, sTable, sTo,
                                        sTop, sLimit
                                   );
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return sLeg;
        }

        /// <summary>
        /// Builds three derived tables joined by UNION ALL: the last record at or before sFrom,
        /// every record between the bounds inclusive, and the first record at or after sTo. Each
        /// returns RecordUID and the XML column. nLeg is appended to every alias so that several
        /// legs can share one statement.
        /// </summary>
        private string GetSelectFromTo(string sTable, string sXMLColumn, string sFrom, string sTo, int nLeg)
        {
            string sLeg = "";
            try
            {
                // SQL Server's TOP 1 goes before the column list ({5}), SQLite's LIMIT 1 after
                // ORDER BY ({6}).
                string sSQLServerTopN, sSQLightTopN;
                GetTopAndLimit(out sSQLServerTopN, out sSQLightTopN);
                sLeg = string.Format(
                                        "Select * " +
                                        "FROM " +
                                        "( " +
                                        "SELECT {5}RecordUID, {0} " +
                                        "from {1} " +
                                        "where [TimeStamp] <= {2} " +
                                        "order by [TimeStamp] DESC {6}) as FirstXMLField{4} " +
                                        "UNION ALL " +
                                        "Select * " +
                                        "FROM " +
                                        "(" +
                                            "Select RecordUID, {0} " +
                                            "from {1} " +
                                            "where ([TimeStamp] >= {2}) AND ([TimeStamp] <= {3}) " +
                                        ") as XMLFieldsWithin{4} " +
                                        "UNION ALL " +
                                        "Select * " +
                                        "FROM " +
                                        "(" +
                                        "Select {5}RecordUID, {0} " +
                                        "from {1} " +
                                        "where [TimeStamp] >= {3} " +
                                        "order by [TimeStamp] ASC {6}) as LastXMLField{4} ",
                                        sXMLColumn, sTable, sFrom, sTo, nLeg.ToString(), sSQLServerTopN, sSQLightTopN
                                   );
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return sLeg;
        }

        /// <summary>
        /// Reads XMLTable, XMLColumn and RepositoryType from this object, so they must be set
        /// before the call. Every leg is included whatever its Use flag. Two legs give two blocks
        /// joined by UNION ALL, six derived tables with aliases ending in 1 and 2. An empty list
        /// yields an empty string; a null list throws inside the try, the exception is logged, and
        /// an empty string is returned.
        /// </summary>
        public string GetLegsSelect(List<IFromToDateTime> legs)
        {
            string sLegs = string.Empty;

            try
            {
                int nLeg = 1;
                foreach (IFromToDateTime leg in legs)
                {
                    string sLeg =
                            GetSelectFromTo(XMLTable, XMLColumn,
                                            GetDateTimeCompare(leg.From, RepositoryType),
                                            GetDateTimeCompare(leg.To, RepositoryType),
                                            nLeg);
                    // The first leg starts the string, and later legs are appended after UNION
                    // ALL.
                    if (string.IsNullOrEmpty(sLegs))
                    {
                        sLegs = sLeg;
                    }
                    else
                    {
                        sLegs = sLegs + " UNION ALL " + sLeg;
                    }

                    nLeg++;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return sLegs;
        }

        #region IGenericData Members
        public virtual eGenericDataType GenericDataType { get { return eGenericDataType.XmlQueriedXPath; } }
        #endregion

        /// <summary>
        /// Read-only; it changes only through the AddXmlDataQuery overloads.
        /// </summary>
        public virtual string XmlDataQuery { get { return m_sXmlDataQuery; } }

        public virtual string XMLColumn { get { return m_sXMLColumn; } set { m_sXMLColumn = value; } }

        public virtual string XMLTable { get { return m_sXMLTable; } set { m_sXMLTable = value; } }

        public virtual List<string> XPathQueries { get { return m_XPathQueries; } set { m_XPathQueries = value; } }

        public virtual eRepositoryType RepositoryType { get { return m_eRepositoryType; } set { m_eRepositoryType = value; } }

        public virtual List<IFromToDateTime> Legs { get { return m_Legs; } set { m_Legs = value; } }
    }
}
