/*
 * The suite's date and time picker. A date set by the program becomes the loaded value; when the
 * user picks another one the picker counts as user-modified, shows the highlight colours (when
 * HighlightOnUserModify is on) and reports the change through UnitAwareControlChangeEvent.
 * Clearing UserModified makes the current date the loaded one; UndoModification puts it back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class StandardDateTimePicker : DateTimePicker, IUnitAwareControl
    {
        private bool m_bUserModified;
        private bool m_bHighlightOnUserModify = true;
        private Color m_HighlightBackColor = Color.FromArgb(255, 164, 0);
        private Color m_HighlightForeColor = Color.Black;
        private bool m_bSettingValue;
        private DateTime m_LoadedValue;

        public StandardDateTimePicker()
        {
            m_LoadedValue = Value;
        }

        public event UnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        public bool UserModified
        {
            get { return m_bUserModified; }
            set
            {
                m_bUserModified = value;
                if (!value)
                {
                    m_LoadedValue = Value;
                }
                UpdateHighlight();
            }
        }

        public bool HighlightOnUserModify
        {
            get { return m_bHighlightOnUserModify; }
            set { m_bHighlightOnUserModify = value; UpdateHighlight(); }
        }

        public Color HighlightBackColor
        {
            get { return m_HighlightBackColor; }
            set { m_HighlightBackColor = value; UpdateHighlight(); }
        }

        public Color HighlightForeColor
        {
            get { return m_HighlightForeColor; }
            set { m_HighlightForeColor = value; UpdateHighlight(); }
        }

        public override Color BackColor
        {
            get { return IsHighlighted ? m_HighlightBackColor : base.BackColor; }
            set { base.BackColor = value; }
        }

        public override Color ForeColor
        {
            get { return IsHighlighted ? m_HighlightForeColor : base.ForeColor; }
            set { base.ForeColor = value; }
        }

        private bool IsHighlighted
        {
            get { return m_bUserModified && m_bHighlightOnUserModify; }
        }

        public void UndoModification()
        {
            m_bSettingValue = true;
            try
            {
                Value = m_LoadedValue;
            }
            finally
            {
                m_bSettingValue = false;
            }
            UserModified = false;
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            bool bUserEdit = !m_bSettingValue && Focused;
            if (!bUserEdit && !m_bSettingValue)
            {
                m_LoadedValue = Value;
            }

            base.OnValueChanged(eventargs);

            if (bUserEdit)
            {
                m_bUserModified = Value != m_LoadedValue;
                UpdateHighlight();
                UnitAwareControlChangeDelegate handler = UnitAwareControlChangeEvent;
                if (handler != null)
                {
                    handler(this, new UnitAwareControlChangeEventArgs(ChangeType.ValueChange));
                }
            }
        }

        private void UpdateHighlight()
        {
            OnBackColorChanged(EventArgs.Empty);
            OnForeColorChanged(EventArgs.Empty);
            Invalidate();
        }
    }
}
