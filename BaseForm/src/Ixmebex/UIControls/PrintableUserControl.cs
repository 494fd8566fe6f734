/*
 * A user control with a Print and a Close button in its bottom-right corner. Print prints a
 * picture of the control, headed by the product name and the title of the window it sits in;
 * Close closes that window. The buttons are made here, before the control's own
 * InitializeComponent, so the control's designer code can move or hide them; a control that hides
 * Print can still print through m_PrintButton_Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class PrintableUserControl : BaseUserControl
    {
        protected StandardButton m_PrintButton;
        protected StandardButton m_CloseButton;

        public PrintableUserControl()
        {
            m_PrintButton = PrintableForm.CreateButton("m_PrintButton", "Print", ImageProvider.GetPrinter32x32Image());
            m_CloseButton = PrintableForm.CreateButton("m_CloseButton", "Close", ImageProvider.GetCloseImage());
            m_PrintButton.Click += m_PrintButton_Click;
            m_CloseButton.Click += m_CloseButton_Click;
            Controls.Add(m_PrintButton);
            Controls.Add(m_CloseButton);
            m_CloseButton.Location = new Point(ClientSize.Width - m_CloseButton.Width - 8, ClientSize.Height - m_CloseButton.Height - 8);
            m_PrintButton.Location = new Point(m_CloseButton.Left - m_PrintButton.Width - 2, m_CloseButton.Top);
        }

        protected void m_PrintButton_Click(object sender, EventArgs e)
        {
            Form form = FindForm();
            ControlPrinter.Print(this, GlobalName, (form != null) ? form.Text : Text);
        }

        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            Form form = FindForm();
            if (form != null)
            {
                form.Close();
            }
        }
    }
}
