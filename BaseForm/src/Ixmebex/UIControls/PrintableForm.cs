/*
 * A tool window with a Print and a Close button in its bottom-right corner. Print prints a picture
 * of the window headed by the product name and window title; Close calls CloseButtonClicked, which
 * closes the window and which tools override to refuse or tidy up first. The buttons are made
 * here, before the tool's own InitializeComponent, so a tool's designer code can move, hide or
 * restyle them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class PrintableForm : BaseForm
    {
        protected StandardButton m_PrintButton;
        protected StandardButton m_CloseButton;

        public PrintableForm()
        {
            m_PrintButton = CreateButton("m_PrintButton", "Print", ImageProvider.GetPrinter32x32Image());
            m_CloseButton = CreateButton("m_CloseButton", "Close", ImageProvider.GetCloseImage());
            m_PrintButton.Click += m_PrintButton_Click;
            m_CloseButton.Click += m_CloseButton_Click;

            Controls.Add(m_PrintButton);
            Controls.Add(m_CloseButton);
            PlaceButtons();
        }

        /// <summary>
        /// Closes the window; tools override it to refuse while busy or to tidy up first.
        /// </summary>
        protected virtual void CloseButtonClicked()
        {
            Close();
        }

        protected void m_PrintButton_Click(object sender, EventArgs e)
        {
            ControlPrinter.Print(this, GlobalName, Text);
        }

        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            CloseButtonClicked();
        }

        private void PlaceButtons()
        {
            Size client = ClientSize;
            m_CloseButton.Location = new Point(client.Width - m_CloseButton.Width - 8, client.Height - m_CloseButton.Height - 8);
            m_PrintButton.Location = new Point(m_CloseButton.Left - m_PrintButton.Width - 2, m_CloseButton.Top);
        }

        internal static StandardButton CreateButton(string name, string label, Image image)
        {
            StandardButton button = new StandardButton();
            button.Name = name;
            button.Label = label;
            button.Image = image;
            button.Size = new Size(80, 57);
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button.BackColor = Color.Transparent;
            button.ForeColor = Color.SteelBlue;
            button.Font = new Font("Microsoft Sans Serif", 9F);
            button.ButtonNormalBorderColour = Color.FromArgb(15, 25, 80);
            button.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            return button;
        }
    }
}
