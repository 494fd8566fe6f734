/*
 * An unlabelled box for a distance, held in metres and shown in the user's distance unit.
 */
namespace Ixmebex.UIControls
{
    public class SimpleDistanceBox : UnitBoxBase
    {
        public SimpleDistanceBox()
            : base(UnitType.Distance, "")
        {
        }

        public double Distance
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }
    }
}
