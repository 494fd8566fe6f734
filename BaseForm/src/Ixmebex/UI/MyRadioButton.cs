/*
 * A large, touch-friendly radio button for the chart screens. Its mark is drawn from four images
 * shared by every such radio button (checked, unchecked, and their disabled forms), which the
 * chart sets whenever its brightness changes. Until the images are set the ordinary radio button
 * is drawn.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public class MyRadioButton : RadioButton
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
