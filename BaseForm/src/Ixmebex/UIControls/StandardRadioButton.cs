/*
 * The suite's radio button. A state set by the program becomes the loaded state. A click by the
 * user (which also clears the other buttons of the group) marks every button of the group whose
 * state moved away from its loaded state as user-modified, shows the highlight colours (when
 * HighlightOnUserModify is on) and reports the change through UnitAwareControlChangeEvent.
 * Clearing UserModified makes the current state the loaded one; UndoModification puts it back.
 * AllowClick off makes the button ignore clicks, and a screen that drives a group from another
 * control's click sets its state with SetCheckStateFromNeighbouringRadioButtonUserClick so that
 * the change counts as the user's.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class StandardRadioButton : RadioButton, IUnitAwareControl
    {
        /// <summary>
        /// Set while a user click is being handled, so the state changes it causes in the other
        /// buttons of the group count as the user's too.
        /// </summary>
        [ThreadStatic]
        private static bool s_bUserClickInProgress;

        private bool m_bUserModified;
        private bool m_bHighlightOnUserModify = true;
        private Color m_HighlightBackColor = Color.FromArgb(255, 164, 0);
        private Color m_HighlightForeColor = Color.Black;
        private bool m_bLoadedChecked;

        public StandardRadioButton()
        {
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;
            AllowClick = true;
        }

        public event UnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        /// <summary>
        /// When off, clicking the button does nothing.
        /// </summary>
        public bool AllowClick { get; set; }

        public bool UserModified
        {
            get { return m_bUserModified; }
            set
            {
                m_bUserModified = value;
                if (!value)
                {
                    m_bLoadedChecked = Checked;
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

        /// <summary>
        /// Sets the state as a consequence of the user's click on another control, so that it
        /// counts as a user modification.
        /// </summary>
        public void SetCheckStateFromNeighbouringRadioButtonUserClick(bool bChecked)
        {
            bool bWasInProgress = s_bUserClickInProgress;
            s_bUserClickInProgress = true;
            try
            {
                Checked = bChecked;
            }
            finally
            {
                s_bUserClickInProgress = bWasInProgress;
            }
        }

        public void UndoModification()
        {
            Checked = m_bLoadedChecked;
            UserModified = false;
        }

        protected override void OnClick(EventArgs e)
        {
            if (!AllowClick)
            {
                return;
            }

            bool bWasInProgress = s_bUserClickInProgress;
            s_bUserClickInProgress = true;
            try
            {
                base.OnClick(e);
            }
            finally
            {
                s_bUserClickInProgress = bWasInProgress;
            }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            bool bUserChange = s_bUserClickInProgress;
            if (!bUserChange)
            {
                m_bLoadedChecked = Checked;
            }

            base.OnCheckedChanged(e);

            if (bUserChange)
            {
                m_bUserModified = Checked != m_bLoadedChecked;
                UpdateHighlight();

                UnitAwareControlChangeDelegate handler = UnitAwareControlChangeEvent;
                if (handler != null)
                {
                    handler(this, new UnitAwareControlChangeEventArgs(ChangeType.MouseClick));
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
