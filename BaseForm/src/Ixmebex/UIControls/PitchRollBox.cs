/*
 * Two labelled boxes for a pitch and a roll in degrees, each of which can be made read-only
 * or marked valid on its own.
 */
namespace Ixmebex.UIControls
{
    public class PitchRollBox : UnitBoxBase
    {
        public PitchRollBox()
            : base(UnitType.Angle, "Pitch", "Roll")
        {
        }

        public double Pitch
        {
            get { return Row(0).Value; }
            set { Row(0).Value = value; }
        }

        public double Roll
        {
            get { return Row(1).Value; }
            set { Row(1).Value = value; }
        }

        /// <summary>
        /// Every page that sets the captions sets PitchLabel to "Roll" and RollLabel to "Pitch":
        /// PitchLabel is the caption of the roll box and RollLabel that of the pitch box.
        /// </summary>
        public string PitchLabel
        {
            get { return GetCaption(1); }
            set { SetCaption(1, value); }
        }

        public string RollLabel
        {
            get { return GetCaption(0); }
            set { SetCaption(0, value); }
        }

        public bool PitchReadOnly
        {
            get { return Row(0).ReadOnly; }
            set { Row(0).ReadOnly = value; }
        }

        public bool RollReadOnly
        {
            get { return Row(1).ReadOnly; }
            set { Row(1).ReadOnly = value; }
        }

        public bool PitchValid
        {
            get { return Row(0).Valid; }
            set { Row(0).Valid = value; }
        }

        public bool RollValid
        {
            get { return Row(1).Valid; }
            set { Row(1).Valid = value; }
        }
    }
}
