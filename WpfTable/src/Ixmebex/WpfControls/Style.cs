/*
 * The line drawn along a header cell's right or bottom edge, as given by the Right and Bottom
 * attributes of the header definition: none, a solid line or a lighter dashed one.
 */
namespace Ixmebex.WpfControls
{
    public enum Style
    {
        None,
        Solid,
        Dashed
    }
}
