/*
 * Pass-through binding converter that calls Debugger.Break on every conversion in either direction
 * and returns value unchanged. This lets a maintainer stop inside a binding and inspect the value
 * flowing through it.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Diagnostics;

namespace Ixmebex.UI.Converters
{
    public class DebugDummyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Debugger.Break();
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Debugger.Break();
            return value;
        }

        #endregion
    }
}
