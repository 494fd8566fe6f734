/*
 * One node of the menu-options tree: a top-level menu header, a sub-menu node or a leaf for a
 * single menu command. Each Create method fills an item that already exists with a TextBlock
 * header holding the menu text; the caller adds the item to its parent's Items. Text reads that
 * label back for the name searches, and Counter stays null because menu entries carry no usage
 * counter, so selecting one raises no time range.
 */
using Ixmebex.UsageCounters;

using System.Windows;
using System.Windows.Controls;

namespace Ixmebex.WpfControls
{
    public class MenuOptionsTreeViewItem : TreeViewItem
    {
        public MenuOptionsTreeViewItem()
        {
            Padding = new Thickness(2);
        }

        /// <summary>
        /// Always null for menu entries; read by the tree's selection handler.
        /// </summary>
        public Counter Counter { get; set; }

        /// <summary>
        /// The menu text shown in the header, or an empty string before a Create method has run.
        /// </summary>
        public string Text
        {
            get { return (Header as TextBlock)?.Text ?? string.Empty; }
        }

        /// <summary>
        /// A top-level menu (e.g. "File"), shown in bold.
        /// </summary>
        public void CreateMenuHeaderItem(string sText)
        {
            SetHeader(sText, FontWeights.Bold);
        }

        /// <summary>
        /// A menu item that opens a further drop-down; parentItem is the node it goes under.
        /// </summary>
        public void CreateSubMenuNode(MenuOptionsTreeViewItem parentItem, string sText)
        {
            SetHeader(sText, FontWeights.SemiBold);
        }

        /// <summary>
        /// A menu item that runs a command and has no drop-down of its own.
        /// </summary>
        public void CreateEventLeafNode(MenuOptionsTreeViewItem parentItem, string sText)
        {
            SetHeader(sText, FontWeights.Normal);
        }

        private void SetHeader(string sText, FontWeight weight)
        {
            TextBlock tb = new TextBlock();
            tb.Text = sText;
            tb.FontWeight = weight;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.Margin = new Thickness(4, 0, 4, 0);
            Header = tb;
        }
    }
}
