/*
 * Displays help text in a rich text box and closes when its button is clicked. The text is read
 * from an RTF resource in the AddBeaconWizard assembly when the Loaded event fires, not in the
 * constructor.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using Ixmebex.WpfControls;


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
                // The range spans the whole document, so Load replaces whatever content the box
                // held before.
                TextRange textrange = new TextRange(this.m_RTB.Document.ContentStart,
                                                    this.m_RTB.Document.ContentEnd);
                System.Windows.Resources.StreamResourceInfo info =
                    System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/AddBeaconWizard;component/BeaconSetupTerminology.rtf"));
                // A null resource, or any exception from the lookup or the load, leaves the box
                // unchanged and shows no error.
                if (info != null)
                {
                    using (Stream stream = info.Stream)
                        textrange.Load(stream, System.Windows.DataFormats.Rtf);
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
