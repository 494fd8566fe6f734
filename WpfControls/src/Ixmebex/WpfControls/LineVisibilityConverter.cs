/*
 * Decides whether a tree connector line is shown for a TreeViewItem, with the case chosen by the
 * converter parameter; any other parameter leaves the line collapsed. A value that is not a
 * TreeViewItem throws. Both cases find the nearest ancestor Panel, which holds the item and its
 * siblings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixmebex.WpfControls
{
    public class LineVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility isVisible = Visibility.Collapsed;

            TreeViewItem item = value as TreeViewItem;
            if (item == null)
            {
                throw new ArgumentException("value");
            }

            // For Line, the line is visible unless the item is the last child of that panel, so
            // the vertical line continues down to a later sibling.
            if (((string)parameter) == "Line")
            {
                Panel itemsHostPanel = item.FindAncestor<Panel>();
                if (itemsHostPanel != null && itemsHostPanel.Children.IndexOf(item) < itemsHostPanel.Children.Count - 1)
                {
                    isVisible = Visibility.Visible;
                }
            }
            else if (((string)parameter) == "FirstLeafLine")
            {
                // For FirstLeafLine, the line is visible only for the first child of a panel that
                // itself sits inside a TreeViewItem, so top-level items never get it.
                Panel itemsHostPanel = item.FindAncestor<Panel>();
                if (itemsHostPanel != null && itemsHostPanel.Children.IndexOf(item) == 0 && itemsHostPanel.FindAncestor<TreeViewItem>() != null)
                {
                    isVisible = Visibility.Visible;
                }
            }

            return isVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
