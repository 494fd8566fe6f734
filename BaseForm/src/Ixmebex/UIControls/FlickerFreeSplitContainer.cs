/*
 * A split container whose panels and splitter are drawn through an off-screen buffer, so dragging
 * the splitter or resizing the window does not make the panels flicker.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class FlickerFreeSplitContainer : SplitContainer
    {
        public FlickerFreeSplitContainer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            EnableDoubleBuffering(Panel1);
            EnableDoubleBuffering(Panel2);
        }

        private static void EnableDoubleBuffering(Control control)
        {
            PropertyInfo property = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            if (property != null)
            {
                property.SetValue(control, true, null);
            }
        }
    }
}
