/*
 * The suite's text box. Text set by the program becomes the loaded value; when the user types
 * something else the box counts as user-modified, shows the highlight colours (when
 * HighlightOnUserModify is on) and reports each edit through UnitAwareControlChangeEvent, so a
 * screen can enable its Apply button and later clear or undo the edits. Clearing UserModified
 * makes the current text the loaded value; UndoModification puts the loaded value back. Name boxes
 * can refuse the characters that are not allowed in file names (AllowFilePathCharacters off), and
 * a multi-line box takes Enter as a new line only when MultilineSupportsEnter is on.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class StandardTextBox : TextBox, IUnitAwareControl
    {
        private static readonly char[] s_InvalidFileNameChars = Path.GetInvalidFileNameChars();

        private bool m_bUserModified;
        private bool m_bHighlightOnUserModify = true;
        private Color m_HighlightBackColor = Color.FromArgb(255, 164, 0);
        private Color m_HighlightForeColor = Color.Black;
        private bool m_bSettingText;
        private string m_LoadedText = String.Empty;
        private string m_LastText = String.Empty;

        public StandardTextBox()
        {
            BackColor = Color.Black;
            ForeColor = Color.LightBlue;
            AllowFilePathCharacters = true;
        }

        public event UnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        /// <summary>
        /// True while the text differs from the loaded value through the user's typing. Clearing it
        /// makes the current text the loaded value.
        /// </summary>
        public bool UserModified
        {
            get { return m_bUserModified; }
            set
            {
                m_bUserModified = value;
                if (!value)
                {
                    m_LoadedText = Text;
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

        /// <summary>
        /// When off, the characters that cannot appear in a file name are refused as typed or
        /// pasted.
        /// </summary>
        public bool AllowFilePathCharacters { get; set; }

        /// <summary>
        /// In a multi-line box, whether Enter starts a new line.
        /// </summary>
        public bool MultilineSupportsEnter
        {
            get { return AcceptsReturn; }
            set { AcceptsReturn = value; }
        }

        /// <summary>
        /// While highlighted the box paints in the highlight colours; the colours it was given are
        /// kept and come back when the highlight ends.
        /// </summary>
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
            m_bSettingText = true;
            try
            {
                Text = m_LoadedText;
            }
            finally
            {
                m_bSettingText = false;
            }
            UserModified = false;
        }

        /// <summary>
        /// Reports a change to the listeners as if the box had raised it itself, e.g. after the
        /// program has put a value in on the user's behalf.
        /// </summary>
        public void FireUACChangeEvent(UnitAwareControlChangeEventArgs args)
        {
            UnitAwareControlChangeDelegate handler = UnitAwareControlChangeEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            string oldText = m_LastText;
            m_LastText = Text;
            bool bUserEdit = !m_bSettingText && Focused && !ReadOnly;

            if (!bUserEdit && !m_bSettingText)
            {
                m_LoadedText = Text;
            }

            base.OnTextChanged(e);

            if (bUserEdit)
            {
                bool bModified = Text != m_LoadedText;
                if (bModified != m_bUserModified)
                {
                    m_bUserModified = bModified;
                    UpdateHighlight();
                }
                FireUACChangeEvent(new UnitAwareControlChangeEventArgs(ChangeType.TextBoxTextChanged, oldText, Text));
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!AllowFilePathCharacters && Array.IndexOf(s_InvalidFileNameChars, e.KeyChar) >= 0 && !Char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_PASTE = 0x0302;
            if (m.Msg == WM_PASTE && !AllowFilePathCharacters && Clipboard.ContainsText())
            {
                string pasted = Clipboard.GetText();
                string cleaned = String.Concat(pasted.Split(s_InvalidFileNameChars));
                SelectedText = cleaned;
                return;
            }
            base.WndProc(ref m);
        }

        private void UpdateHighlight()
        {
            OnBackColorChanged(EventArgs.Empty);
            OnForeColorChanged(EventArgs.Empty);
            Invalidate();
        }
    }
}
