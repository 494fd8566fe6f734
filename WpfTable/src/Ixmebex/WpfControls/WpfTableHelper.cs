/*
 * Helpers for the screens that hold their WpfTables in a tree view. GetTablesInTree walks the
 * tree's items depth first and collects each table found as an item's header, or as a child of
 * the panel that is an item's header (the screens wrap a table in a Grid to shift it left), in
 * tree order. The two message helpers show the standard modal message over the window that holds
 * the calling control: a given text, or the refusal a standby system gives to a change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.SystemManager;

namespace Ixmebex.WpfControls
{
    public static class WpfTableHelper
    {
        public static List<WpfTable> GetTablesInTree(TreeView treeView)
        {
            List<WpfTable> tables = new List<WpfTable>();
            if (treeView != null)
            {
                AddTables(treeView.Items, tables);
            }
            return tables;
        }

        private static void AddTables(ItemCollection items, List<WpfTable> tables)
        {
            foreach (object item in items)
            {
                TreeViewItem treeViewItem = item as TreeViewItem;
                if (treeViewItem == null)
                {
                    continue;
                }

                WpfTable table = treeViewItem.Header as WpfTable;
                Panel panel = treeViewItem.Header as Panel;
                if (table != null)
                {
                    tables.Add(table);
                }
                else if (panel != null)
                {
                    foreach (UIElement child in panel.Children)
                    {
                        table = child as WpfTable;
                        if (table != null)
                        {
                            tables.Add(table);
                        }
                    }
                }

                AddTables(treeViewItem.Items, tables);
            }
        }

        public static void ShowMessage(string message, DependencyObject owner)
        {
            WpfMessage.ShowDialog(message, WpfMessageBoxStyle.OK, Window.GetWindow(owner), true);
        }

        public static void ShowNotMasterWarningMessage(DependencyObject owner)
        {
            ShowMessage(Redundancy.NotMasterWarningMessage, owner);
        }
    }
}
