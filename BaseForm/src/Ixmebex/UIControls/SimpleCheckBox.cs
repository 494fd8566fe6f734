/*
 * A skinned check box with a plain true/false IsChecked and a text beside it. CheckChangedEvent
 * fires with the new state whenever the state changes, whether the user clicked it or code set
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Ixmebex.UIControls
{
    public class SimpleCheckBox : UserControl
    {
        public delegate void CheckChangedDelegate(object sender, bool bNewState);

        protected readonly ToggleButton m_Toggle;
        private bool m_bIsChecked;

        public event CheckChangedDelegate CheckChangedEvent;

        public SimpleCheckBox()
        {
            Foreground = Brushes.SteelBlue;
            m_Toggle = CreateToggle();
            m_Toggle.VerticalContentAlignment = VerticalAlignment.Center;
            m_Toggle.IsChecked = false;
            m_Toggle.Checked += Toggle_CheckedChanged;
            m_Toggle.Unchecked += Toggle_CheckedChanged;
            Content = m_Toggle;
        }

        public bool IsChecked
        {
            get { return m_bIsChecked; }
            set { m_Toggle.IsChecked = value; }
        }

        public string Text
        {
            get { return m_Toggle.Content as string; }
            set { m_Toggle.Content = value; }
        }

        protected virtual ToggleButton CreateToggle()
        {
            return new CheckBox();
        }

        protected virtual void OnCheckChanged(bool bNewState)
        {
            CheckChangedDelegate handler = CheckChangedEvent;
            if (handler != null)
            {
                handler(this, bNewState);
            }
        }

        private void Toggle_CheckedChanged(object sender, RoutedEventArgs e)
        {
            bool bNewState = m_Toggle.IsChecked == true;
            if (bNewState != m_bIsChecked)
            {
                m_bIsChecked = bNewState;
                OnCheckChanged(bNewState);
            }
        }
    }
}
