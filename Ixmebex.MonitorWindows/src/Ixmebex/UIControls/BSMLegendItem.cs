/*
 * The legend entry has no behaviour of its own, so swatch colour, label text and frame UID stay at
 * designer defaults until set through the public properties.
 */
using System.Windows.Forms;

using Ixmebex.UID;



namespace Ixmebex.UIControls
{
    /// <summary>
    /// The <b>BSMLegendItem</b> is a simple control with no events to fire and for
    /// which we expose the 'sub-parts' as public properties.  We use it as a
    /// 'colour-applicable label' tied to a reference frame.
    /// </summary>
    internal partial class BSMLegendItem : UserControl
    {
        public BSMLegendItem()
        {
            // Until this runs, Label and Swatch return null.
            InitializeComponent();
        }
    }
}
