/*
 * A progress bar in the product skin: a steel-blue bar on black inside a steel-blue border.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixmebex.UIControls
{
    public class SkinnedProgressBar : ProgressBar
    {
        public SkinnedProgressBar()
        {
            Foreground = Brushes.SteelBlue;
            Background = Brushes.Black;
            BorderBrush = Brushes.SteelBlue;
        }
    }
}
