/*
 * A labelled box for a range or radius, held in metres and shown in the user's distance unit.
 * Box gives the inner NumericBox for settings such as its own lower limit.
 */
namespace Ixmebex.UIControls
{
    public class RangeBox : UnitBoxBase
    {
        public RangeBox()
            : base(UnitType.Distance, "Range")
        {
        }

        public double Range
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }

        public string RangeLabel
        {
            get { return GetCaption(0); }
            set { SetCaption(0, value); }
        }

        public NumericBox Box
        {
            get { return Row(0); }
        }
    }
}
