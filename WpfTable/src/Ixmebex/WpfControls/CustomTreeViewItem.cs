/*
 * A tree view item that carries the key its tree sorts on. The screens that stack tables in a tree
 * (beacon table, remote instrument sync) give each category item a SortField and add a
 * SortDescription on "SortField" to the tree's items, so the categories keep a fixed order.
 */
using System.Windows.Controls;

namespace Ixmebex.WpfControls
{
    public class CustomTreeViewItem : TreeViewItem
    {
        public string SortField { get; set; }
    }
}
