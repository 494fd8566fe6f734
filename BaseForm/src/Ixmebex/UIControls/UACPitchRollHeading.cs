/*
 * A unit-aware attitude given as pitch and roll between -90 and 90 degrees and a heading between
 * 0 and 360 degrees, each in its own box.
 */
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class UACPitchRollHeading : WpfUnitAwareCompositeControl
    {
        private readonly UACNumericBox m_Pitch;
        private readonly UACNumericBox m_Roll;
        private readonly UACNumericBox m_Heading;

        public UACPitchRollHeading()
        {
            m_Pitch = AddPart("Pitch", CreateAngleBox(-90.0, 90.0));
            m_Roll = AddPart("Roll", CreateAngleBox(-90.0, 90.0));
            m_Heading = AddPart("Heading", CreateAngleBox(0.0, 360.0));
        }

        public double Pitch
        {
            get { return m_Pitch.Value; }
            set { m_Pitch.Value = value; }
        }

        public double Roll
        {
            get { return m_Roll.Value; }
            set { m_Roll.Value = value; }
        }

        public double Heading
        {
            get { return m_Heading.Value; }
            set { m_Heading.Value = value; }
        }

        private static UACNumericBox CreateAngleBox(double dMinDegrees, double dMaxDegrees)
        {
            UACNumericBox box = new UACNumericBox();
            box.DecimalPlaces = 2;
            box.MinValue = dMinDegrees;
            box.MaxValue = dMaxDegrees;
            return box;
        }
    }
}
