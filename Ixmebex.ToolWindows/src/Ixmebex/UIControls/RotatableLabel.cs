/*
 * A WPF text label turned a quarter turn anticlockwise, so it reads upward beside a vertical
 * control; Text is the label's text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixmebex.UIControls
{
    public class RotatableLabel : TextBlock
    {
        public RotatableLabel()
        {
            LayoutTransform = new RotateTransform(-90);
            Foreground = Brushes.SteelBlue;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
        }
    }
}
