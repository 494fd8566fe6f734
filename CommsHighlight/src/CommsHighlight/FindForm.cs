/*
 * A small modeless search box that focuses its text field on load and closes on Close; the owning
 * form wires up Find and text changes.
 */
using System;
using System.Windows.Forms;

namespace CommsHighlight
{
    public partial class FindForm : Form
    {
        public FindForm()
        {
            InitializeComponent();
        }

        private void FindForm_Load(object sender, EventArgs e)
        {
            m_SearchTextBox.Focus();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
