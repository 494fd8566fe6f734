/*
 * Reports any exception left unhandled on the UI dispatcher by showing its message and then the
 * messages of its nested inner exceptions, one message box each.
 */
using System;
using System.Windows;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                MessageBox.Show(e.Exception.Message);
                // Each line goes one cause deeper. When a cause is missing, reading its Message
                // throws, and the empty catch ends the sequence, so between one and seven boxes
                // appear.
                MessageBox.Show(e.Exception.InnerException.Message);
                MessageBox.Show(e.Exception.InnerException.InnerException.Message);
                MessageBox.Show(e.Exception.InnerException.InnerException.InnerException.Message);
                MessageBox.Show(e.Exception.InnerException.InnerException.InnerException.InnerException.Message);
                MessageBox.Show(e.Exception.InnerException.InnerException.InnerException.InnerException.InnerException.Message);
                MessageBox.Show(e.Exception.InnerException.InnerException.InnerException.InnerException.InnerException.InnerException.Message);
            }
            catch
            {
            }
        }
    }
}
