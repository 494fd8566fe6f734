/*
 * The base of the WPF unit-aware controls. It keeps the state they share: whether the value has
 * been changed by the user and not yet applied (drawn in the highlight colours when
 * HighlightOnUserModify is set), whether change events fire on every edit or only when the value
 * is validated or undone, read-only, and the normal text, back and border colours. Derived
 * controls report edits through UnitAwareControlChangeEvent and the loss of keyboard focus from
 * their inner editor through LostInnerFocus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    public abstract class WpfUnitAwareControl : UserControl
    {
        private bool m_bUserModified;
        private bool m_bHighlightOnUserModify = true;
        private bool m_bOnlyFireUACChangeEventOnValidateOrUndo = true;
        private bool m_bIsReadOnly;
        private Color m_ForeColor = WpfSkin.Foreground.Color;
        private Color m_BackColor = WpfSkin.Background.Color;
        private Color m_BorderColor = WpfSkin.Border.Color;

        public event WpfUnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        public event RoutedEventHandler LostInnerFocus;

        /// <summary>
        /// True while the value differs from the one last set by code or applied. Clearing it makes
        /// the value on show the one that UndoModification returns to.
        /// </summary>
        public virtual bool UserModified
        {
            get { return m_bUserModified; }
            set
            {
                if (!value)
                {
                    AcceptCurrentValue();
                }
                m_bUserModified = value;
                UpdateAppearance();
            }
        }

        public virtual bool HighlightOnUserModify
        {
            get { return m_bHighlightOnUserModify; }
            set
            {
                m_bHighlightOnUserModify = value;
                UpdateAppearance();
            }
        }

        public virtual bool OnlyFireUACChangeEventOnValidateOrUndo
        {
            get { return m_bOnlyFireUACChangeEventOnValidateOrUndo; }
            set { m_bOnlyFireUACChangeEventOnValidateOrUndo = value; }
        }

        public virtual bool IsReadOnly
        {
            get { return m_bIsReadOnly; }
            set
            {
                m_bIsReadOnly = value;
                UpdateAppearance();
            }
        }

        public bool ReadOnly
        {
            get { return IsReadOnly; }
            set { IsReadOnly = value; }
        }

        public Color ForeColor
        {
            get { return m_ForeColor; }
            set
            {
                m_ForeColor = value;
                UpdateAppearance();
            }
        }

        public Color BackColor
        {
            get { return m_BackColor; }
            set
            {
                m_BackColor = value;
                UpdateAppearance();
            }
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set
            {
                m_BorderColor = value;
                UpdateAppearance();
            }
        }

        /// <summary>
        /// Checks the value the user has entered, fires any change not yet reported, and returns
        /// false when the value cannot be accepted.
        /// </summary>
        public abstract bool Validate();

        /// <summary>
        /// Puts back the value last set by code or applied and reports the change.
        /// </summary>
        public abstract void UndoModification();

        protected void SetUserModifiedFlag(bool bUserModified)
        {
            m_bUserModified = bUserModified;
            UpdateAppearance();
        }

        protected bool ShowAsUserModified
        {
            get { return m_bUserModified && m_bHighlightOnUserModify; }
        }

        protected virtual void AcceptCurrentValue()
        {
        }

        protected virtual void UpdateAppearance()
        {
        }

        protected void FireUnitAwareControlChangeEvent(ChangeType changeType, object controlValue)
        {
            WpfUnitAwareControlChangeDelegate handler = UnitAwareControlChangeEvent;
            if (handler != null)
            {
                handler(this, new WpfUnitAwareControlChangeEventArgs(changeType, controlValue));
            }
        }

        protected void FireLostInnerFocus(RoutedEventArgs e)
        {
            RoutedEventHandler handler = LostInnerFocus;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
