/*
 * The base of the unit-aware controls edited as one line of text. A derived control says whether a
 * text is acceptable (storing the value it stands for) and how its value is written. Text set by
 * code becomes the baseline that undo returns to; typing marks the control user-modified while the
 * text differs from that baseline, draws an unacceptable text with a red border, and reports the
 * edit at once or, when only validation and undo should fire, when Enter is pressed or focus
 * leaves the box. Validate rewrites an accepted value in the control's own format.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    public abstract class WpfUnitAwareTextControl : WpfUnitAwareControl
    {
        protected readonly TextBox m_TextBox;
        private readonly Border m_Border;
        private readonly DockPanel m_Panel;
        private string m_sBaselineText = string.Empty;
        private bool m_bSettingText;
        private bool m_bChangePending;
        private bool m_bValid = true;

        protected WpfUnitAwareTextControl()
        {
            m_TextBox = new TextBox();
            m_TextBox.BorderThickness = new Thickness(0);
            m_TextBox.Background = Brushes.Transparent;
            m_TextBox.CaretBrush = WpfSkin.Foreground;
            m_TextBox.VerticalContentAlignment = VerticalAlignment.Center;
            m_TextBox.TextChanged += TextBox_TextChanged;
            m_TextBox.KeyDown += TextBox_KeyDown;
            m_TextBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;

            m_Border = new Border();
            m_Border.BorderThickness = new Thickness(1);
            m_Border.Child = m_TextBox;

            m_Panel = new DockPanel();
            m_Panel.Children.Add(m_Border);
            Content = m_Panel;

            UpdateAppearance();
        }

        /// <summary>
        /// Setting the text from code makes it the baseline and clears the user-modified state
        /// without firing a change event.
        /// </summary>
        public string Text
        {
            get { return m_TextBox.Text; }
            set
            {
                m_bValid = TryAcceptText(value ?? string.Empty);
                SetTextAsBaseline(value);
            }
        }

        /// <summary>
        /// False while the text on show cannot be accepted; the value then stays the last one that
        /// could.
        /// </summary>
        public bool Valid
        {
            get { return m_bValid; }
        }

        public override bool IsReadOnly
        {
            get { return base.IsReadOnly; }
            set
            {
                m_TextBox.IsReadOnly = value;
                base.IsReadOnly = value;
            }
        }

        public override bool Validate()
        {
            m_bValid = TryAcceptText(m_TextBox.Text);
            if (!m_bValid)
            {
                m_bChangePending = false;
                UpdateAppearance();
                FireUnitAwareControlChangeEvent(ChangeType.RangeError, ControlValue);
                return false;
            }

            string sFormatted = FormatValue();
            if (sFormatted != m_TextBox.Text)
            {
                ShowText(sFormatted);
            }
            SetUserModifiedFlag(m_TextBox.Text != m_sBaselineText);

            if (m_bChangePending)
            {
                m_bChangePending = false;
                FireUnitAwareControlChangeEvent(ChangeType.UserControlChange, ControlValue);
            }
            return true;
        }

        public override void UndoModification()
        {
            m_bValid = TryAcceptText(m_sBaselineText);
            SetTextAsBaseline(m_sBaselineText);
            m_bChangePending = false;
            FireUnitAwareControlChangeEvent(ChangeType.UserControlChange, ControlValue);
        }

        /// <summary>
        /// Returns whether text stands for an acceptable value and, if it does, stores that value.
        /// </summary>
        protected abstract bool TryAcceptText(string text);

        /// <summary>
        /// The stored value written in the control's own format.
        /// </summary>
        protected abstract string FormatValue();

        protected abstract object ControlValue { get; }

        /// <summary>
        /// Shows the stored value as the new baseline, e.g. after a value was set from code.
        /// </summary>
        protected void ShowValueAsBaseline()
        {
            m_bValid = true;
            SetTextAsBaseline(FormatValue());
        }

        /// <summary>
        /// Re-shows the stored value, e.g. after a change of display units, unless the user is part
        /// way through changing it.
        /// </summary>
        protected void RefreshValue()
        {
            if (!UserModified && m_bValid)
            {
                ShowValueAsBaseline();
            }
        }

        protected void AddSuffix(UIElement suffix)
        {
            DockPanel.SetDock(suffix, Dock.Right);
            m_Panel.Children.Insert(0, suffix);
        }

        protected override void AcceptCurrentValue()
        {
            m_sBaselineText = m_TextBox.Text;
        }

        protected override void UpdateAppearance()
        {
            if (m_Border == null)
            {
                return;
            }

            if (ShowAsUserModified)
            {
                m_Border.Background = WpfSkin.HighlightBackground;
                m_TextBox.Foreground = WpfSkin.HighlightForeground;
            }
            else
            {
                m_Border.Background = new SolidColorBrush(BackColor);
                m_TextBox.Foreground = IsReadOnly ? WpfSkin.ReadOnlyForeground : new SolidColorBrush(ForeColor);
            }
            m_Border.BorderBrush = m_bValid ? new SolidColorBrush(BorderColor) : WpfSkin.InvalidBorder;
        }

        private void SetTextAsBaseline(string text)
        {
            m_sBaselineText = text ?? string.Empty;
            ShowText(m_sBaselineText);
            SetUserModifiedFlag(false);
        }

        private void ShowText(string text)
        {
            m_bSettingText = true;
            m_TextBox.Text = text;
            m_bSettingText = false;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (m_bSettingText)
            {
                return;
            }

            m_bValid = TryAcceptText(m_TextBox.Text);
            m_bChangePending = true;
            SetUserModifiedFlag(m_TextBox.Text != m_sBaselineText);

            if (!OnlyFireUACChangeEventOnValidateOrUndo)
            {
                m_bChangePending = false;
                FireUnitAwareControlChangeEvent(ChangeType.UserControlChange, ControlValue);
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Validate();
            }
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (m_bChangePending || !m_bValid)
            {
                Validate();
            }
            FireLostInnerFocus(e);
        }
    }
}
