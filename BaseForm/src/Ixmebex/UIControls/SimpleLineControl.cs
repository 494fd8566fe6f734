/*
 * The plain joining line of the positioning views; a LineControl in every respect.
 */
namespace Ixmebex.UIControls
{
    public class SimpleLineControl : LineControl
    {
    }
}
