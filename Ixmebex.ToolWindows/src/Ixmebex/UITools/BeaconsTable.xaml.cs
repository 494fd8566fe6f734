/*
 * Hosts a table inside a scroll viewer and exposes it through Table, forwarding mouse-wheel
 * movement over the table to the outer viewer so the whole grid scrolls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixmebex.UITools
{
    /// <summary>
    /// Interaction logic for BeaconsTable.xaml
    /// </summary>
    public partial class BeaconsTable : UserControl
    {
        public BeaconsTable()
        {
            InitializeComponent();
        }

        private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Registered with handledEventsToo set to true so wheel events the table has already
            // marked handled still scroll the outer viewer.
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

            double scrollBy = mweA.Delta / 5d;

            double currentOffset = m_ScrollViewer.VerticalOffset;
            m_ScrollViewer.ScrollToVerticalOffset(currentOffset - scrollBy);

        }
    }
}
