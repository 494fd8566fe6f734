/*
 * An unlabelled box for a speed, held in metres per second and shown in the user's speed unit.
 */
namespace Ixmebex.UIControls
{
    public class SimpleSpeedBox : UnitBoxBase
    {
        public SimpleSpeedBox()
            : base(UnitType.Speed, "")
        {
        }

        public double Speed
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }
    }
}
