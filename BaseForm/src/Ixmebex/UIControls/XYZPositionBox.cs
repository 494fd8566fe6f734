/*
 * Three labelled boxes for an X, Y, Z offset or position, held in metres and shown in the
 * user's distance unit; each axis can be made read-only or marked valid on its own.
 */
namespace Ixmebex.UIControls
{
    public class XYZPositionBox : UnitBoxBase
    {
        public XYZPositionBox()
            : base(UnitType.Distance, "X", "Y", "Z")
        {
        }

        public double X
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }

        public double Y
        {
            get { return Row(1).Value; }
            set { Row(1).Value = value; }
        }

        public double Z
        {
            get { return Row(2).Value; }
            set { Row(2).Value = value; }
        }

        public string XLabel
        {
            get { return GetCaption(0); }
            set { SetCaption(0, value); }
        }

        public string YLabel
        {
            get { return GetCaption(1); }
            set { SetCaption(1, value); }
        }

        public string ZLabel
        {
            get { return GetCaption(2); }
            set { SetCaption(2, value); }
        }

        public bool XReadOnly
        {
            get { return Row(0).ReadOnly; }
            set { Row(0).ReadOnly = value; }
        }

        public bool YReadOnly
        {
            get { return Row(1).ReadOnly; }
            set { Row(1).ReadOnly = value; }
        }

        public bool ZReadOnly
        {
            get { return Row(2).ReadOnly; }
            set { Row(2).ReadOnly = value; }
        }

        public bool XValid
        {
            get { return Row(0).Valid; }
            set { Row(0).Valid = value; }
        }

        public bool YValid
        {
            get { return Row(1).Valid; }
            set { Row(1).Valid = value; }
        }

        public bool ZValid
        {
            get { return Row(2).Valid; }
            set { Row(2).Valid = value; }
        }
    }
}
