/*
 * Shows a modal progress bar that fills over a fixed time and then closes with a true result. A
 * DispatcherTimer ticking every half second drives the bar from the tick count and
 * TotalDiscoveryTimeSeconds. The timer starts when the window loads and stops either on completion
 * or on any close. Callers tell completion from an early close because ShowDialog returns true
 * only on completion.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.UIControls;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Progress Window Logic
    /// </summary>
    public partial class ProgressWindow : BaseWindow
    {
        #region Member Variables
        private DispatcherTimer m_DispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Used both as the timer interval and as the step in the percentage formula, so the two
        /// stay in step.
        /// </summary>
        private readonly double TickIntervalSeconds = 0.5;
        /// <summary>
        /// Counts ticks handled so far, starting at 0, and is never reset, so each run needs a new
        /// window.
        /// </summary>
        private int m_nTicksElapsed;
        #endregion

        #region Constructors
        public ProgressWindow()
        {
            InitializeComponent();
            m_DispatcherTimer.Tick += new EventHandler(m_DispatcherTimer_Tick);
            m_nTicksElapsed = 0;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Total time in seconds allocated for discovery
        /// </summary>
        /// <value>Total time in seconds allocated for discovery</value>
        public double TotalDiscoveryTimeSeconds
        {
            // Must be set before the window loads; it is the divisor in the percentage, so it sets
            // how long the bar takes to fill.
            get;
            set;
        }

        /// <summary>
        /// Description sets the text that appears above the progress bar.
        /// </summary>
        /// <value>The new text to use for the description text.</value>
        public String Description
        {
            set
            {
                // Write-only property that pushes the text straight into the TextBlock.
                m_Description.Text = value;
            }
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Fires when the dispatch timer ticks.
        /// </summary>
        /// <param name="sender">The object that originates the event</param>
        /// <param name="e">Any event aurgments.</param>
        private void m_DispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The count is used before it is incremented, so the first tick shows 0%. With 25
                // seconds, tick n shows 2n%; for example n=10 gives 20%, and n=50 gives 100% on
                // the 51st tick, about 25.5 s after loading.
                double nPercentageComplete = 100.0 * TickIntervalSeconds * m_nTicksElapsed / TotalDiscoveryTimeSeconds;

                m_ProgressBar.Value = nPercentageComplete;

                m_nTicksElapsed++;

                // Tests the bar's stored value, which the bar's Maximum of 100 caps, so a step
                // past 100 still ends the run.
                if (m_ProgressBar.Value >= 100.0)
                {
                    m_DispatcherTimer.Stop();
                    m_ProgressBar.Value = 0;

                    // On a window shown with ShowDialog, setting DialogResult makes that call
                    // return true. On a window not opened modally WPF throws here, and the catch
                    // below logs the exception.
                    DialogResult = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Fires when we load the window, hook up the display for the window
        /// </summary>
        /// <param name="sender">the object this event came from</param>
        /// <param name="e">args for the base type events</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_DispatcherTimer.Interval = TimeSpan.FromSeconds(TickIntervalSeconds);
            m_DispatcherTimer.Start();
       }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, including an early close by the operator, so the timer never
            // keeps ticking after the window has closed. When no DialogResult was set, ShowDialog
            // then returns false.
            m_DispatcherTimer.Stop();
            m_ProgressBar.Value = 0.0;
        }
        #endregion
    }
}
