/*
 * Gets a folder name from the user in a modal dialog. Loaded copies any preset NewName into the
 * text box, selected and focused. OK writes the edited text back to NewName and closes with
 * DialogResult true. Enter and Escape reach the same handlers as the buttons through the window's
 * command bindings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for NewFolderWindow.xaml
    /// </summary>
    public partial class NewFolderWindow : Window
    {
        #region Constructor

        public NewFolderWindow()
        {
            InitializeComponent();

            // The gestures go on static commands shared by every instance, and the XAML bindings
            // send them to the handlers below, so Enter and Escape work anywhere in this window.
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
            // Reuses the button handler so the keyboard path also stores NewName; the handler
            // ignores both arguments, so null is passed.
            m_OKButton_Click(null, null);
        }

        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            m_CancelButton_Click(null, null);
        }

        #endregion

        #region Public Properties

        public string Description { get; set; }
        public string NewName { get; set; }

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
            // Read before DialogResult is set, because setting it closes a ShowDialog window and
            // the caller reads NewName afterwards.
            NewName = m_NewNameTextBox.Text;

            DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_NewNameTextBox.Text = NewName;
            // Selecting the preset text lets the first keystroke replace it outright.
            m_NewNameTextBox.SelectAll();
            m_NewNameTextBox.Focus();
        }

        #endregion
    }
}
