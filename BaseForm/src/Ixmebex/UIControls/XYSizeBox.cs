/*
 * Two labelled boxes for a width and a length, held in metres and shown in the user's
 * distance unit; each can be made read-only or marked valid on its own.
 */
namespace Ixmebex.UIControls
{
    public class XYSizeBox : UnitBoxBase
    {
        public XYSizeBox()
            : base(UnitType.Distance, "X", "Y")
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
    }
}
