/*
 * Holds the graphs of a graph container, each filling it, one above the other. The front graph
 * (the first child) is the active one.
 */
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class GraphContainer : Panel
    {
    }
}
