/*
 * The plot window the observation choice dialog opens modally once a read of the chosen
 * observations has completed. The dialog hands it no data and disposes it when it closes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.DAT
{
    public class PlottedGraphs : Form
    {
        public PlottedGraphs()
        {
            Text = "Plotted graphs";
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
