/*
 * One plotted point with a numeric X and Y, both freely settable after construction.
 */
namespace Ixmebex.UIControls
{
    public class GraphingChannelItem
    {
        public GraphingChannelItem(double x, double y)
        {
            X = x;
            Y = y;
        }

        public enum State
        {
            Normal,
            Alarm
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}
