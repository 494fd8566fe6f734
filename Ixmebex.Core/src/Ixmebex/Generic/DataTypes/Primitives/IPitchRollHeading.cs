/*
 * Pitch, roll and heading with a read-only validity flag for each, so an attitude can be read, set
 * or copied together with its flags; PitchRollHeading implements it.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    public interface IPitchRollHeading
    {
        double Pitch { get; set; }
        double Roll { get; set; }
        double Heading { get; set; }
        bool PitchValid { get; }
        bool RollValid { get; }
        bool HeadingValid { get; }
    }
}
