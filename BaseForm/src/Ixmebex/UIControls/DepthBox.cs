/*
 * A labelled box for a depth, held in metres and shown in the user's distance unit.
 */
namespace Ixmebex.UIControls
{
    public class DepthBox : UnitBoxBase
    {
        public DepthBox()
            : base(UnitType.Depth, "Depth")
        {
        }

        public double Depth
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }

        public string DepthLabel
        {
            get { return GetCaption(0); }
            set { SetCaption(0, value); }
        }
    }
}
