/*
 * A unit-aware text box: free text that is marked user-modified while it differs from the text
 * last set by code, with undo back to that text. The highlight brushes are the colours every
 * unit-aware control and table cell uses for a value the user has changed but not yet applied.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    public class UACTextBox : WpfUnitAwareTextControl
    {
        public static SolidColorBrush HighlightForeBrush
        {
            get { return WpfSkin.HighlightForeground; }
        }

        public static SolidColorBrush HighlightBackBrush
        {
            get { return WpfSkin.HighlightBackground; }
        }

        public int MaxLength
        {
            get { return m_TextBox.MaxLength; }
            set { m_TextBox.MaxLength = value; }
        }

        public HorizontalAlignment HorizontalTextAlignment
        {
            get { return m_TextBox.HorizontalContentAlignment; }
            set
            {
                m_TextBox.HorizontalContentAlignment = value;
                m_TextBox.TextAlignment = value == HorizontalAlignment.Right ? TextAlignment.Right :
                                          value == HorizontalAlignment.Center ? TextAlignment.Center : TextAlignment.Left;
            }
        }

        public void SelectAll()
        {
            m_TextBox.SelectAll();
        }

        public new bool Focus()
        {
            return m_TextBox.Focus();
        }

        protected override bool TryAcceptText(string text)
        {
            return true;
        }

        protected override string FormatValue()
        {
            return m_TextBox.Text;
        }

        protected override object ControlValue
        {
            get { return m_TextBox.Text; }
        }
    }
}
