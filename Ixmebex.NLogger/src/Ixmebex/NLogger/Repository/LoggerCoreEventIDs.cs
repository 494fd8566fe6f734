/*
 * Event-log numbers for unexpected exceptions while the repository reads logged data.
 */
namespace Ixmebex.NLogger.Repository
{
    public enum LoggerCoreEventIDs
    {
        Generic_Unexpected_Exception_Extract_Data = 53100,
        Generic_Unexpected_Exception_Retrieve_Data = 53101
    }
}
