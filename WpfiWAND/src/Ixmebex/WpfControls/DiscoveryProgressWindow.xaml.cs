/*
 * Shows a progress bar that fills on a fixed schedule rather than from reported progress. A
 * half-second dispatcher timer sets the bar from the ticks elapsed against
 * TotalDiscoveryTimeSeconds, and at 100 it sets a true dialog result and closes. The window must
 * be shown with ShowDialog, since WPF allows setting DialogResult only on a dialog window. Callers
 * set the total time and Description before it loads; loading starts the timer and closing stops
 * it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for DiscoveryProgressWindow.xaml
    /// </summary>
    public partial class DiscoveryProgressWindow
        : BaseWindow
    {
        public DiscoveryProgressWindow()
            : base()
        {
            InitializeComponent();
            m_DispatcherTimer.Tick += m_DispatcherTimer_Tick;
            m_nTicksElapsed = 0;
        }

        public double TotalDiscoveryTimeSeconds { get; set; }

        public string Description
        {
            set
            {
                m_Description.Text = value;
            }
        }

        private void m_DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The percentage is elapsed ticks times 0.5 s over the total. With
                // TotalDiscoveryTimeSeconds at 10, each tick adds 5. The first tick shows 0
                // because the count is raised afterwards, and the twenty-first tick, about 10.5 s
                // after loading, reaches 100 and closes the window.
                double window = 100.0 * TickIntervalSeconds * m_nTicksElapsed / TotalDiscoveryTimeSeconds;
                m_ProgressBar.Value = window;

                m_nTicksElapsed++;

                if (m_ProgressBar.Value >= 100.0)
                {
                    m_DispatcherTimer.Stop();
                    // Reset for next time.
                    m_ProgressBar.Value = 0.0;

                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception oException)
            {
                WindowsEvent.Log(oException);
            }
        }

        private readonly DispatcherTimer m_DispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Used for both the timer interval and the percentage formula, so changing it keeps the
        /// overall duration but changes the step size; for example, 1 s over 10 s gives 10 per
        /// tick.
        /// </summary>
        private readonly double TickIntervalSeconds = 0.5;  // In seconds
        private int m_nTicksElapsed;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_DispatcherTimer.Interval = TimeSpan.FromSeconds(TickIntervalSeconds);
            m_DispatcherTimer.Start();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            m_DispatcherTimer.Stop();
            // Reset for next time.
            m_ProgressBar.Value = 0.0;
        }
    }
}
