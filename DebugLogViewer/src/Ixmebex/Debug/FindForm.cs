/*
 * The viewer's modeless find window: a search text box, an "in summary only" choice and a Find
 * button that the owning form wires up, plus Close. The text box takes the focus on load and
 * Enter presses Find.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.Debug
{
    public class FindForm : Form
    {
        public TextBox m_SearchTextBox = new TextBox();
        public CheckBox m_InSummaryOnlyCheckBox = new CheckBox();
        public Button m_SearchButton = new Button();
        private Button m_CloseButton = new Button();

        public FindForm()
        {
            Text = "Find";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 70);

            m_SearchTextBox.SetBounds(10, 10, 250, 20);
            m_InSummaryOnlyCheckBox.SetBounds(10, 40, 250, 20);
            m_InSummaryOnlyCheckBox.Text = "In summary only";
            m_SearchButton.SetBounds(270, 8, 80, 24);
            m_SearchButton.Text = "Find";
            m_CloseButton.SetBounds(270, 38, 80, 24);
            m_CloseButton.Text = "Close";
            m_CloseButton.Click += (s, e) => Close();

            Controls.AddRange(new Control[] { m_SearchTextBox, m_InSummaryOnlyCheckBox, m_SearchButton, m_CloseButton });
            AcceptButton = m_SearchButton;
            CancelButton = m_CloseButton;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_SearchTextBox.Focus();
        }
    }
}
