/*
 * Binding converter that turns a WPF Color into a new SolidColorBrush and turns a SolidColorBrush
 * back into its Color. Null passes through as null in both directions, and any other input type
 * throws InvalidOperationException naming that type. targetType, parameter and culture are
 * ignored.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace Ixmebex.UI.Converters
{
    public class ColorToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            if (value is Color)
            {
                // A new brush is created on every conversion.
                return new SolidColorBrush((Color)value);
            }
            else
            {
                Type t = value.GetType();
                throw new InvalidOperationException("Unsupported type [" + t.Name + "]");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == null)
                return null;
            // Only solid brushes convert back, so a gradient brush or any other brush throws.
            if(value is SolidColorBrush)
            {
                return ((SolidColorBrush)value).Color;
            }
            else
            {
                Type t = value.GetType();
                throw new InvalidOperationException("Unsupported type [" + t.Name + "]");
            }
        }

        #endregion
    }
}
