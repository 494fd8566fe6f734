/*
 * Shows a date-time picker; Apply or Cancel sets DialogResult and closes, so a caller of
 * ShowDialog knows which was pressed, then reads Value.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.UIPropertyControls
{
    public partial class DateTimeEntryForm : Form
    {
        public DateTimeEntryForm()
        {
            InitializeComponent();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Reads and writes the picker directly, so set it before showing and read it after
        /// closing.
        /// </summary>
        public DateTime Value
        {
            get { return m_DateTimePicker.Value; }
            set { m_DateTimePicker.Value = value; }
        }
    }
}
