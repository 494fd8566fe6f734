/*
 * Asks the user to confirm a deletion in a modal dialog. The caller sets Description and
 * DeletedFileName before showing it, and Loaded copies both into the window. OK and Cancel only
 * set DialogResult, which the caller reads. Enter and Escape run the same handlers through the
 * window's command bindings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for DeleteWindow.xaml
    /// </summary>
    public partial class DeleteWindow : Window
    {
        #region Constructor

        public DeleteWindow()
        {
            InitializeComponent();

            // Registered on static commands shared by every instance; the XAML bindings route them
            // to OKCommandExecuted and CancelCommandExecuted.
            if (s_OKCommand.InputGestures.Count == 0)
            {
                s_OKCommand.InputGestures.Add(new KeyGesture(Key.Return));
            }
            if (s_CancelCommand.InputGestures.Count == 0)
            {
                s_CancelCommand.InputGestures.Add(new KeyGesture(Key.Escape));
            }
        }

        private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_OKButton_Click(null, null);
        }

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_CancelButton_Click(null, null);
        }

        #endregion

        #region Public Properties

        public string Description { get; set; }
        public string DeletedFileName { get; set; }

        #endregion

        #region Public Static Fields

        public static RoutedCommand s_OKCommand = new RoutedCommand();
        public static RoutedCommand s_CancelCommand = new RoutedCommand();

        #endregion
        #region Event Handlers

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = false;
        }

        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // True means the deletion was confirmed; setting it closes the dialog, which must have
            // been opened with ShowDialog.
            DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs in Loaded, so values the caller assigns after construction but before showing
            // still appear.
            m_DescriptionTextBlock.Text = Description;
            m_NameTextBox.Text = DeletedFileName;
        }

        #endregion
    }
}
