/*
 * A skinned drop-down list of plain texts, such as the selection choices of a table header, with
 * separators between groups of entries. The selected entry is read back as its text.
 */
using System.Windows.Controls;

namespace Ixmebex.UIControls
{
    public class WpfSimpleSkinnedCombo : WpfSkinnedCombo
    {
        public new string SelectedItem
        {
            get { return base.SelectedItem as string; }
        }

        public void Add(string sItem)
        {
            Items.Add(sItem);
        }

        public void AddSeparator()
        {
            Items.Add(new ComboBoxItem { Content = new Separator(), IsEnabled = false, Focusable = false });
        }
    }
}
