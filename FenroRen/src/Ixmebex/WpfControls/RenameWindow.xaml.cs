/*
 * Gets a file's new name from the user in a modal dialog. The caller sets Description and OldName,
 * and Loaded shows OldName both as fixed text and as the editable starting value. OK stores the
 * edited text in NewName and closes with DialogResult true. Cancel closes without touching
 * NewName. Enter and Escape reach the same handlers through command bindings.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for RenameWindow.xaml
    /// </summary>
    public partial class RenameWindow : Window
    {
        #region Constructor

        public RenameWindow()
        {
            InitializeComponent();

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
        public string OldName { get; set; }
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
            // Copied before DialogResult is set, because setting it closes the window; if OK is
            // pressed with no edits, NewName equals OldName.
            NewName = m_NewNameTextBox.Text;

            DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_DescriptionTextBlock.Text = Description;            

            m_OldNameTextBox.Text = OldName;
            // The box starts as OldName, for example "report.txt", fully selected and focused so
            // that typing replaces the whole name.
            m_NewNameTextBox.Text = OldName;
            m_NewNameTextBox.SelectAll();
            m_NewNameTextBox.Focus();            
        }

        #endregion
    }
}
