/*
 * Kinds of generic read request: a stored-procedure call or an XPath query over logged XML.
 */
namespace Ixmebex.NLogger.Helper
{
    public enum eGenericDataType
    {
        SotredProcedure,
        XmlQueriedXPath
    }
}
