/*
 * Defines two numeric event identifiers for thread cancellation, named for success and failure.
 */
namespace Ixmebex.NLogger.DataExport
{
    public enum DataExportEventsEnum
    {
        eSuccessCancellingThread = 50032,
        eFailedCancellingThread = 50033
    }
}
