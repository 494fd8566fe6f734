/*
 * Hosts a tree view inside a scroll viewer and makes mouse-wheel scrolling gentler. Once the
 * viewer loads, a handler on the tree view moves the viewer's vertical offset by a fifth of each
 * wheel delta.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for ScrollingTreeView.xaml
    /// </summary>
    public partial  class ScrollingTreeView : UserControl
    {
        public ScrollingTreeView()
        {
            InitializeComponent();
        }

        public TreeView TreeView
        {
            get { return m_TreeView; }
        }

        public ScrollViewer ScrollViewer
        {
            get { return m_ScrollViewer; }
        }

        private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true makes the handler run even for wheel events already marked handled.
            m_TreeView.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
            m_TreeView.AddHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
        }

        void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // A standard notch reports 120, so it moves 24 units; a positive delta (wheel up)
            // lowers the offset.
            double fractionalDelta = ((MouseWheelEventArgs)e).Delta / 5.0;

            double offset = m_ScrollViewer.VerticalOffset;

            m_ScrollViewer.ScrollToVerticalOffset(offset - fractionalDelta);
        }
    }
}
