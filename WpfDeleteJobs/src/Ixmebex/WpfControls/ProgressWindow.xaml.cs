/*
 * Shows a description and a progress bar that fills as the caller raises CurrentCount against a
 * preset TotalCount. The caller sets TotalCount first and then assigns CurrentCount as work
 * advances. Each assignment recomputes the bar's percentage. Reaching 100 percent resets the bar
 * and closes the window with a true dialog result, and closing by any route also empties the bar.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : BaseWindow
    {
        private int m_nCurrentCount = 0;

        //-------------------------------------------------------------------------------------
        // PUBLIC
        //-------------------------------------------------------------------------------------
        public ProgressWindow()
        {
            InitializeComponent();
        } // End public ProgressWindow()


        public int TotalCount
        {
            get;
            set;
        } // End public int TotalCount


        public string Description
        {
            set { m_Description.Text = value; }
        } // End public string Description


        public int CurrentCount
        {
            get
            {
                return m_nCurrentCount;
            } // End get
            set
            {
                m_nCurrentCount = value;
                // TotalCount must already hold a positive value; with TotalCount 4, CurrentCount 1
                // gives 25 percent and CurrentCount 4 gives 100.
                double dPercent = 100.0 * m_nCurrentCount / TotalCount;
                m_ProgressBar.Value = dPercent;
                if (m_ProgressBar.Value >= 100.0)
                {
                    m_ProgressBar.Value = 0;
                    // Setting DialogResult works only on a window opened with ShowDialog, so the
                    // caller must show this window modally.
                    DialogResult = true;
                    this.Close();
                }
            } // End set
        } // End public int CurrentCount


        //-------------------------------------------------------------------------------------
        // EVENT HANDLERS
        //-------------------------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.m_ProgressBar.Value = 0;
        }


    } // End public partial class ProgressWindow : BaseWindow
} // End namespace Ixmebex.WpfControls
