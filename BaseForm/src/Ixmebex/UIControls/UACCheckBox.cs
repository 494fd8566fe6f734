/*
 * A unit-aware check box: a SimpleCheckBox that is user-modified while its state differs from the
 * one last set by code or applied, and drawn in the highlight colours while it is. Its tooltip can
 * be switched on and off without being cleared.
 */
using System.Windows.Controls;
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class UACCheckBox : SimpleCheckBox
    {
        private bool m_bBaseline;
        private bool m_bUserModified;
        private bool m_bSettingFromCode;

        public new bool IsChecked
        {
            get { return base.IsChecked; }
            set
            {
                m_bSettingFromCode = true;
                base.IsChecked = value;
                m_bSettingFromCode = false;
                m_bBaseline = value;
                UserModified = false;
            }
        }

        /// <summary>
        /// Clearing it makes the state on show the one the box is compared with.
        /// </summary>
        public bool UserModified
        {
            get { return m_bUserModified; }
            set
            {
                if (!value)
                {
                    m_bBaseline = base.IsChecked;
                }
                m_bUserModified = value;
                UpdateHighlight();
            }
        }

        public bool ToolTipVisible
        {
            get { return ToolTipService.GetIsEnabled(this); }
            set { ToolTipService.SetIsEnabled(this, value); }
        }

        protected override void OnCheckChanged(bool bNewState)
        {
            if (!m_bSettingFromCode)
            {
                m_bUserModified = bNewState != m_bBaseline;
                UpdateHighlight();
            }
            base.OnCheckChanged(bNewState);
        }

        private void UpdateHighlight()
        {
            if (m_bUserModified)
            {
                m_Toggle.Background = UACTextBox.HighlightBackBrush;
            }
            else
            {
                m_Toggle.ClearValue(BackgroundProperty);
            }
        }
    }
}
