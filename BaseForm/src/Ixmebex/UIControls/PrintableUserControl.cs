/*
 * A user control with a Print button in its bottom-right corner that prints a picture of the
 * control, headed by the product name and the title of the window it sits in. The button is made
 * here, before the control's own InitializeComponent, so the control's designer code can move or
 * hide it; a control that hides it can still print through m_PrintButton_Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class PrintableUserControl : BaseUserControl
    {
        protected StandardButton m_PrintButton;

        public PrintableUserControl()
        {
            m_PrintButton = PrintableForm.CreateButton("m_PrintButton", "Print", ImageProvider.GetPrinter32x32Image());
            m_PrintButton.Click += m_PrintButton_Click;
            Controls.Add(m_PrintButton);
            m_PrintButton.Location = new Point(ClientSize.Width - m_PrintButton.Width - 8, ClientSize.Height - m_PrintButton.Height - 8);
        }

        protected void m_PrintButton_Click(object sender, EventArgs e)
        {
            Form form = FindForm();
            ControlPrinter.Print(this, GlobalName, (form != null) ? form.Text : Text);
        }
    }
}
