/*
 * The suite's text label: steel-blue text on the black window background, recoloured with the rest
 * of the window when the day/night colour scheme changes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class StandardLabel : Label
    {
        public StandardLabel()
        {
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;
        }
    }
}
