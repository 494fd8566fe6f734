/*
 * Lets the user name a stored file (a job) to open or to save as: the list of the given file
 * details (name, last modified, description, newest first), a name box and, when saving, a
 * summary box whose text is stored as the new file's description. Selecting a row puts its name
 * in the name box; double-clicking it or OK accepts. OK stays disabled while the name is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
    public class FileOpenSaveForm : BaseForm
    {
        private readonly ListView m_FileList = new ListView();
        private readonly StandardTextBox m_NameBox = new StandardTextBox();
        private readonly StandardTextBox m_SummaryBox = new StandardTextBox();
        private readonly Panel m_SummaryPanel = new Panel { Dock = DockStyle.Bottom, Height = 28 };
        private readonly StandardButton m_OKButton = new StandardButton();
        private readonly StandardButton m_CancelButton = new StandardButton();

        public FileOpenSaveForm()
        {
            ClientSize = new Size(600, 480);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;

            m_FileList.Dock = DockStyle.Fill;
            m_FileList.View = View.Details;
            m_FileList.FullRowSelect = true;
            m_FileList.MultiSelect = false;
            m_FileList.HideSelection = false;
            m_FileList.Columns.Add("Name", 240);
            m_FileList.Columns.Add("Modified", 150);
            m_FileList.Columns.Add("Description", 190);
            m_FileList.SelectedIndexChanged += (s, e) =>
            {
                if (m_FileList.SelectedItems.Count > 0)
                {
                    m_NameBox.Text = m_FileList.SelectedItems[0].Text;
                }
            };
            m_FileList.DoubleClick += (s, e) => Accept();

            m_NameBox.Dock = DockStyle.Fill;
            m_NameBox.TextChanged += (s, e) => m_OKButton.Enabled = NameText.Length > 0;
            m_SummaryBox.Dock = DockStyle.Fill;

            m_OKButton.Label = "OK";
            m_OKButton.Image = ImageProvider.GetTickImage();
            m_OKButton.Size = new Size(80, 60);
            m_OKButton.Click += (s, e) => Accept();
            m_OKButton.Enabled = false;
            m_CancelButton.Label = "Cancel";
            m_CancelButton.Image = ImageProvider.GetCancelImage();
            m_CancelButton.Size = new Size(80, 60);
            m_CancelButton.Click += (s, e) => DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 66, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { m_CancelButton, m_OKButton });
            Panel namePanel = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            namePanel.Controls.Add(m_NameBox);
            namePanel.Controls.Add(new StandardLabel { Text = "Name", Dock = DockStyle.Left, Width = 70 });
            m_SummaryPanel.Controls.Add(m_SummaryBox);
            m_SummaryPanel.Controls.Add(new StandardLabel { Text = "Summary", Dock = DockStyle.Left, Width = 70 });

            Controls.Add(m_FileList);
            Controls.Add(m_SummaryPanel);
            Controls.Add(namePanel);
            Controls.Add(buttons);
            SaveMode = false;

            ApplicationColours.SetContainerControlColours(this);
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

        /// <summary>
        /// The chosen name, trimmed.
        /// </summary>
        public string NameText
        {
            get { return m_NameBox.Text.Trim(); }
            set { m_NameBox.Text = value ?? string.Empty; }
        }

        public string SummaryText
        {
            get { return m_SummaryBox.Text; }
        }

        public Image FileLargeImage
        {
            set { m_FileList.LargeImageList = ImageListOf(value); }
        }

        public Image FileSmallImage
        {
            set { m_FileList.SmallImageList = ImageListOf(value); }
        }

        /// <summary>
        /// Replaces the listed files, newest first.
        /// </summary>
        public List<FileOpenSaveDetails> FileDetailsList
        {
            set
            {
                m_FileList.Items.Clear();
                List<FileOpenSaveDetails> details = new List<FileOpenSaveDetails>(value);
                details.Sort((a, b) => b.LastModified.CompareTo(a.LastModified));
                foreach (FileOpenSaveDetails detail in details)
                {
                    m_FileList.Items.Add(new ListViewItem(new[] { detail.Name, detail.LastModified.ToString("g"), detail.Description ?? string.Empty }, 0));
                }
            }
        }

        private static ImageList ImageListOf(Image image)
        {
            ImageList list = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            if (image != null)
            {
                list.ImageSize = image.Size;
                list.Images.Add(image);
            }
            return list;
        }

        private void Accept()
        {
            if (NameText.Length > 0)
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
