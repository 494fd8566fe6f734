/*
 * Hit-test result that also carries the pointer's offset from the struck visual's centre, so a
 * drag can keep that grab point.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    public class ChartHitTestResult : PointHitTestResult
    {
        public ChartHitTestResult(System.Windows.Media.Visual v, Point p, Point hitOffset) : base(v, p)
        {
            this.HitOffset = hitOffset;
        }
        public Point HitOffset { get; set; } // the offset of where the hit took place relative to the center of the object.
        
    }
}
