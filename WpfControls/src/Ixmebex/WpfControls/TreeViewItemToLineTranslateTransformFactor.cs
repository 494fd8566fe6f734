/*
 * Turns a row height into a connector-line offset: half the value rounded up, plus 3, so 30 gives
 * 18 and 25 gives 16. Value must be a boxed double.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixmebex.WpfControls
{
    public class TreeViewItemToLineTranslateTransformFactor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Math.Ceiling((double)value / 2) + 3;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
