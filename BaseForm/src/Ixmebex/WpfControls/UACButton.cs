/*
 * The push button that goes with the unit-aware controls on the property pages, typically Apply;
 * a skinned standard button whose text brush can be set directly.
 */
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    public class UACButton : WpfStandardButton
    {
        public Brush ForegroundBrush
        {
            get { return Foreground; }
            set { Foreground = value; }
        }
    }
}
