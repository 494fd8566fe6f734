/*
 * Numbers the alarm model logs with when a component's alarm definition cannot be read: a
 * default severity that names no severity, and a definition missing its texts.
 */
namespace Ixmebex.AlarmModel
{
    public enum eAMErrors
    {
        AM_ERROR_PARSE_DEFAULT_SEVERITY = 52001,
        AM_ERROR_LOGGING_XML_PARSE_ERROR = 52002
    }
}
