/*
 * Weight of a scale marker: minor tick, semi-major tick, or major tick with a label.
 */
namespace Ixmebex.UIControls
{
    public enum MarkerStyle
    {
        Minor, SemiMajor, Major
    }
}
