/*
 * Wraps a table in a scroll viewer, exposes it as Table, and scrolls the viewer itself when the
 * wheel turns over the table.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixmebex.UITools
{
    /// <summary>
    /// Interaction logic for LegsTable.xaml
    /// </summary>
    public partial class LegsTable : UserControl
    {
        public LegsTable()
        {
            InitializeComponent();
        }

        private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Also receives wheel events the table has already handled.
            m_WpfTable.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
            m_WpfTable.AddHandler(MouseWheelEvent,
               new RoutedEventHandler(LocalMouseWheelHandler), true);
        }

        public Ixmebex.WpfControls.WpfTable Table
        {
            get { return m_WpfTable; }
        }

        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            MouseWheelEventArgs mweA = e as MouseWheelEventArgs;

            // A standard notch of 120 scrolls 24 units; a positive delta lowers the offset, moving
            // the view up.
            double scrollBy = mweA.Delta / 5d;

            double currentOffset = m_ScrollViewer.VerticalOffset;
            m_ScrollViewer.ScrollToVerticalOffset(currentOffset - scrollBy);

        }
    }
}
