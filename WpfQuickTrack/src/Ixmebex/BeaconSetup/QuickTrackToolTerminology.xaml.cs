/*
 * Shows the quick-track terminology help. When the window finishes loading, an RTF resource
 * bundled with the application is read into the rich text box, and Cancel closes the window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for TerminologyWindow.xaml
    /// </summary>
    public partial class TerminologyWindow : Window
    {
        public TerminologyWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The range spans the whole document, so loading replaces all of its content with
                // the RTF text. The using block closes the resource stream afterwards.
                TextRange textRange = new TextRange(m_RTB.Document.ContentStart, m_RTB.Document.ContentEnd);
                using (Stream stream = Application.GetResourceStream(new Uri("pack://application:,,,/QuickTrackTool;component/QuickTrackToolTerminology.rtf")).Stream)
                {
                    textRange.Load(stream, DataFormats.Rtf);
                }
            }
            catch (Exception)
            {
            }
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

    }
}
