/*
 * A drop-down list in the product skin, used as the in-place cell editor of the tables. It passes
 * its selection changes and the closing of its drop-down on through SelectionChangedEvent and
 * DropDownClosedEvent, and takes its items in one call.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixmebex.UIControls
{
    public class WpfSkinnedCombo : ComboBox
    {
        public event SelectionChangedEventHandler SelectionChangedEvent;

        public event EventHandler DropDownClosedEvent;

        public WpfSkinnedCombo()
        {
            Foreground = Brushes.SteelBlue;
            BorderBrush = Brushes.SteelBlue;
        }

        public void AddRange(object[] items)
        {
            foreach (object item in items)
            {
                Items.Add(item);
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectionChangedEventHandler handler = SelectionChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            EventHandler handler = DropDownClosedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
