/*
 * A generic read request handed to the logger's ReadGenericData. The tag says which kind it is,
 * a stored-procedure call or an XPath query over logged XML, so the repository can pick the
 * matching reader.
 */
namespace Ixmebex.NLogger.Helper
{
    public interface IGenericData
    {
        eGenericDataType GenericDataType { get; }
    }
}
