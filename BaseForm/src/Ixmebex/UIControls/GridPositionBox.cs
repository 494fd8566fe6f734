/*
 * Two labelled boxes for a grid position as eastings and northings, held in metres and
 * shown in the user's distance unit; each can be made read-only or marked valid on its own.
 */
namespace Ixmebex.UIControls
{
    public class GridPositionBox : UnitBoxBase
    {
        public GridPositionBox()
            : base(UnitType.Distance, "Eastings", "Northings")
        {
        }

        public double Eastings
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }

        public double Northings
        {
            get { return Row(1).Value; }
            set { Row(1).Value = value; }
        }

        public bool EastingsReadOnly
        {
            get { return Row(0).ReadOnly; }
            set { Row(0).ReadOnly = value; }
        }

        public bool NorthingsReadOnly
        {
            get { return Row(1).ReadOnly; }
            set { Row(1).ReadOnly = value; }
        }

        public bool EastingsValid
        {
            get { return Row(0).Valid; }
            set { Row(0).Valid = value; }
        }

        public bool NorthingsValid
        {
            get { return Row(1).Valid; }
            set { Row(1).Valid = value; }
        }
    }
}
