/*
 * The suite's check box. A state set by the program becomes the loaded state; when the user clicks
 * it to the other state the box counts as user-modified, shows the highlight colours (when
 * HighlightOnUserModify is on) and reports the click through UnitAwareControlChangeEvent.
 * Clearing UserModified makes the current state the loaded one; UndoModification puts the loaded
 * state back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class StandardCheckBox : CheckBox, IUnitAwareControl
    {
        private bool m_bUserModified;
        private bool m_bHighlightOnUserModify = true;
        private Color m_HighlightBackColor = Color.FromArgb(255, 164, 0);
        private Color m_HighlightForeColor = Color.Black;
        private bool m_bUserClick;
        private CheckState m_LoadedState;
        private CheckState m_LastState;

        public StandardCheckBox()
        {
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;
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
                    m_LoadedState = CheckState;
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
            CheckState = m_LoadedState;
            UserModified = false;
        }

        protected override void OnClick(EventArgs e)
        {
            m_bUserClick = true;
            try
            {
                base.OnClick(e);
            }
            finally
            {
                m_bUserClick = false;
            }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            StateChanged();
        }

        protected override void OnCheckStateChanged(EventArgs e)
        {
            base.OnCheckStateChanged(e);
            StateChanged();
        }

        /// <summary>
        /// Runs once for each new state, whichever of the two change notifications comes first.
        /// </summary>
        private void StateChanged()
        {
            if (CheckState == m_LastState)
            {
                return;
            }
            m_LastState = CheckState;

            if (!m_bUserClick)
            {
                m_LoadedState = CheckState;
                return;
            }

            m_bUserModified = CheckState != m_LoadedState;
            UpdateHighlight();

            UnitAwareControlChangeDelegate handler = UnitAwareControlChangeEvent;
            if (handler != null)
            {
                handler(this, new UnitAwareControlChangeEventArgs(ChangeType.MouseClick));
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
