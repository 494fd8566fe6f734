/*
 * A generic read that selects a logged XML column (over time-range legs) and applies XPath
 * queries to each document.
 */
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;

namespace Ixmebex.NLogger.Helper
{
    public interface IGenericXPathQueriedXMLData : IGenericData
    {
        string XmlDataQuery { get; }

        string XMLColumn { get; set; }

        string XMLTable { get; set; }

        List<string> XPathQueries { get; set; }

        eRepositoryType RepositoryType { get; set; }

        List<IFromToDateTime> Legs { get; set; }

        void AddXmlDataQuery(string sTable, string sXMLColumn);

        void AddXmlDataQuery(string sTable, string sXMLColumn, CommonTime qpcFrom, CommonTime qpcTo);

        void AddXmlDataQuery(string sTable, string sXMLColumn, List<IFromToDateTime> legs);

        void AddXPathQuery(string sXPathQuery);
    }
}
