/*
 * Why a scale reported a change: start, span or both moved, the control was resized, the scale
 * was reversed or its guide was dragged; Unknown is the default.
 */
namespace Ixmebex.UIControls
{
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
