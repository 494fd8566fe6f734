/*
 * Lets the user name a stored file (a job) to open or to save as: the stored-file dialog
 * (FileOpenBrowseForm: list newest first, name box, OK only with a name) without its Browse
 * button and, when saving, with a summary box whose text is stored as the new file's description.
 */
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class FileOpenSaveForm : FileOpenBrowseForm
    {
        private readonly StandardTextBox m_SummaryBox = new StandardTextBox();
        private readonly Panel m_SummaryPanel = new Panel { Dock = DockStyle.Bottom, Height = 28 };

        public FileOpenSaveForm()
        {
            m_BrowseButton.Visible = false;
            m_SummaryBox.Dock = DockStyle.Fill;
            m_SummaryPanel.Controls.Add(m_SummaryBox);
            m_SummaryPanel.Controls.Add(new StandardLabel { Text = "Summary", Dock = DockStyle.Left, Width = 60 });
            // Between the list and the name box, as the list fills what the bottom panels leave.
            Controls.Add(m_SummaryPanel);
            Controls.SetChildIndex(m_SummaryPanel, 1);
            SaveMode = false;
        }

        /// <summary>
        /// True to save as the named file (with a summary), false to open it.
        /// </summary>
        public bool SaveMode
        {
            get { return m_SummaryPanel.Visible; }
            set
            {
                m_SummaryPanel.Visible = value;
                Text = value ? "Save As" : "Open";
            }
        }

        public string SummaryText
        {
            get { return m_SummaryBox.Text; }
        }
    }
}
