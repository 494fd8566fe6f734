/*
 * The colours of the dark product skin that the WPF base controls draw with: steel-blue text and
 * borders on black, grey text for read-only values, and black on orange for a value the user has
 * changed but not yet applied. The brushes are frozen so every control and thread can share them.
 */
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    internal static class WpfSkin
    {
        public static readonly SolidColorBrush Background = Freeze(Colors.Black);
        public static readonly SolidColorBrush Foreground = Freeze(Colors.SteelBlue);
        public static readonly SolidColorBrush Border = Freeze(Colors.SteelBlue);
        public static readonly SolidColorBrush HoverBackground = Freeze(Color.FromRgb(25, 35, 65));
        public static readonly SolidColorBrush PressedBackground = Freeze(Color.FromArgb(128, 70, 130, 180));
        public static readonly SolidColorBrush ReadOnlyForeground = Freeze(Color.FromRgb(175, 175, 175));
        public static readonly SolidColorBrush InvalidBorder = Freeze(Colors.Red);
        public static readonly SolidColorBrush HighlightBackground = Freeze(Color.FromRgb(255, 164, 0));
        public static readonly SolidColorBrush HighlightForeground = Freeze(Colors.Black);

        private static SolidColorBrush Freeze(Color color)
        {
            SolidColorBrush brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }
}
