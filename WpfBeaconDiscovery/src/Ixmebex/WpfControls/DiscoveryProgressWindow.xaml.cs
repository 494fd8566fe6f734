/*
 * Modal progress dialog that fills its bar on a 0.5 second timer, started when the window loads,
 * and closes itself with DialogResult true once the bar reaches 100 percent after
 * TotalDiscoveryTimeSeconds. TotalDiscoveryTimeSeconds and Description must be set before the
 * dialog is shown. Any other way of closing stops the timer and leaves DialogResult unset, so
 * ShowDialog returns false.
 */
using System.Windows;
using System.Windows.Threading;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace Ixmebex.WpfControls
{
    public partial class DiscoveryProgressWindow : BaseWindow
    {
        private int m_nTicksElapsed;
        readonly double TickIntervalSeconds = 0.5;
        DispatcherTimer m_DispatcherTimer = new DispatcherTimer();
        public DiscoveryProgressWindow()
        {
            InitializeComponent();
            m_DispatcherTimer.Tick += new EventHandler(m_DispatcherTimer_Tick);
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
                // For example, with 10 seconds in total each tick adds 5 percent, starting from 0,
                // so the bar reaches 100 on the 21st tick, about 10.5 seconds after loading.
                var dProgressPercent = 100.0 * TickIntervalSeconds * m_nTicksElapsed / TotalDiscoveryTimeSeconds;
                m_ProgressBar.Value = dProgressPercent;

                ++m_nTicksElapsed;

                if (m_ProgressBar.Value >= 100.0)
                {
                    m_DispatcherTimer.Stop();
                    m_ProgressBar.Value = 0;

                    // Setting DialogResult is what makes the caller's ShowDialog return true.
                    DialogResult = true;
                    Close();
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_DispatcherTimer.Interval = TimeSpan.FromSeconds(TickIntervalSeconds);
            m_DispatcherTimer.Start();
        }

        /// <summary>
        /// The timer is also stopped here, so it cannot tick after the user closes the window.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            m_DispatcherTimer.Stop();
            m_ProgressBar.Value = 0;
        }
    }
}
