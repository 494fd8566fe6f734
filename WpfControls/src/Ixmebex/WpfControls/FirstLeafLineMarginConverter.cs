/*
 * Gives a connector-line margin of 1 at the top and half the value minus 3 at the bottom, so 30
 * gives a bottom of 12. Value must be a boxed double.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixmebex.WpfControls
{
    public class FirstLeafLineMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new Thickness(0, 1, 0, (double)value / 2 - 3);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
