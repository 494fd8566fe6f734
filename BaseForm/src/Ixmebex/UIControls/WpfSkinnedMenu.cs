/*
 * A one-entry menu in the product skin that drops down a cascade of choices from its root item,
 * used where a value is picked from a tree rather than a list. Choosing an entry that has no
 * sub-entries raises MenuItemSelectedEvent with that entry's header; closing the cascade without
 * a choice raises MenuClosedEvent with the root's header.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixmebex.UIControls
{
    public class WpfSkinnedMenu : Menu
    {
        public delegate void MenuItemSelectedDelegate(object sender, object header);

        public delegate void MenuClosedDelegate(object sender, object header);

        private MenuItem m_RootItem;
        private bool m_bItemSelected;

        public event MenuItemSelectedDelegate MenuItemSelectedEvent;

        public event MenuClosedDelegate MenuClosedEvent;

        public WpfSkinnedMenu()
        {
            Background = Brushes.Black;
            Foreground = Brushes.SteelBlue;
            AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(MenuItem_Click));
        }

        public MenuItem RootItem
        {
            get { return m_RootItem; }
            set
            {
                if (m_RootItem != null)
                {
                    m_RootItem.SubmenuClosed -= RootItem_SubmenuClosed;
                }
                Items.Clear();
                m_RootItem = value;
                if (m_RootItem != null)
                {
                    m_RootItem.SubmenuClosed += RootItem_SubmenuClosed;
                    Items.Add(m_RootItem);
                }
            }
        }

        public void OpenMenu()
        {
            if (m_RootItem != null && m_RootItem.HasItems)
            {
                m_bItemSelected = false;
                m_RootItem.IsSubmenuOpen = true;
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = e.OriginalSource as MenuItem;
            if (item != null && !item.HasItems && item != m_RootItem)
            {
                m_bItemSelected = true;
                MenuItemSelectedDelegate handler = MenuItemSelectedEvent;
                if (handler != null)
                {
                    handler(this, item.Header);
                }
            }
        }

        private void RootItem_SubmenuClosed(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource != m_RootItem)
            {
                return;
            }
            if (!m_bItemSelected)
            {
                MenuClosedDelegate handler = MenuClosedEvent;
                if (handler != null)
                {
                    handler(this, m_RootItem.Header);
                }
            }
            m_bItemSelected = false;
        }
    }
}
