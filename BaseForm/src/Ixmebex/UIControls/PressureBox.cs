/*
 * A labelled box for a pressure, held in kilopascals and shown in the user's pressure unit,
 * which UnitValue reports.
 */
namespace Ixmebex.UIControls
{
    public class PressureBox : UnitBoxBase
    {
        public PressureBox()
            : base(UnitType.Pressure, "Pressure")
        {
        }

        public double Pressure
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }

        public string PressureLabel
        {
            get { return GetCaption(0); }
            set { SetCaption(0, value); }
        }

        public UnitValue UnitValue
        {
            get { return Row(0).UnitValue; }
        }
    }
}
