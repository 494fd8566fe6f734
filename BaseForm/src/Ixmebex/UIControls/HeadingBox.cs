/*
 * A labelled box for a heading or heading correction in degrees.
 */
namespace Ixmebex.UIControls
{
    public class HeadingBox : UnitBoxBase
    {
        public HeadingBox()
            : base(UnitType.Angle, "Heading")
        {
        }

        public double Heading
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }

        public string HeadingLabel
        {
            get { return GetCaption(0); }
            set { SetCaption(0, value); }
        }
    }
}
