/*
 * One page of a NavTabControl. It is an ordinary tab page; its Text is the header the tab drawer
 * paints and the key NavTabPageComparer sorts by.
 */
using System.Windows.Forms;

namespace Ixmebex.CASIUS.UIControls
{
    public class NavTabPage : TabPage
    {
    }
}
