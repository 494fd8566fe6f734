/*
 * Declares second-to-day time fields and the reasons a scale change can report, with Unknown as
 * the default.
 */
namespace Ixmebex.UIControls
{
    public enum DateTimeField
    {
        Second,
        Minute,
        Hour,
        Day
    }

    public enum ScaleChangeReason
    {
         Unknown
        ,StartChanged
        ,SpanChanged
        ,StartAndSpanChanged
        ,SizeChanged
        ,Reversed
        ,GuideMoved
    }

}
