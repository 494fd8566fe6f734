/*
 * Debug log event ID type for codes given as bare numbers, e.g. (EventLogEntryCodes)51613;
 * WindowsEvent.Log writes the number itself.
 */
namespace Ixmebex.Helpers
{
    public enum EventLogEntryCodes
    {
    }
}
