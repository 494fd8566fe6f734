/*
 * A large, touch-friendly check box for the chart screens. Its box is drawn from four images
 * shared by every such check box (checked, unchecked, and their disabled forms), which the chart
 * sets whenever its brightness changes so all the boxes follow the day/night scheme at once.
 * Until the images are set the ordinary check box is drawn.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public class MyCheckBox : CheckBox
    {
        public static Image CheckedImage { get; set; }
        public static Image CheckedDisabledImage { get; set; }
        public static Image UnCheckedImage { get; set; }
        public static Image UnCheckedDisabledImage { get; set; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Image glyph = Checked ? (Enabled ? CheckedImage : CheckedDisabledImage) : (Enabled ? UnCheckedImage : UnCheckedDisabledImage);
            if (glyph == null)
            {
                base.OnPaint(pevent);
                return;
            }
            ImageGlyphPainter.Paint(this, pevent.Graphics, glyph, Checked);
        }
    }
}
