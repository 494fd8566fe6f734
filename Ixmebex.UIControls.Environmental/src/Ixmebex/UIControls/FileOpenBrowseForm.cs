/*
 * Lets the user pick one of the files a component keeps (jobs, shapes, sound-speed profiles): a
 * list of the given file details (name, last modified, description, newest first) and a name box.
 * Selecting a row puts its name in the box; double-clicking it or OK accepts the name in the box,
 * which NameText then returns. Browse imports a file from the local disk: a file chooser limited to
 * ExtensionsOfInterest, whose choice is sent through FileTransferInterface and, once sent, listed
 * and named in the box. OK stays disabled while the box is empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
    public class FileOpenBrowseForm : BaseForm
    {
        private readonly ListView m_FileList = new ListView();
        private readonly StandardTextBox m_NameBox = new StandardTextBox();
        protected readonly StandardButton m_BrowseButton = new StandardButton();
        private readonly StandardButton m_OKButton = new StandardButton();
        private readonly StandardButton m_CancelButton = new StandardButton();

        public FileOpenBrowseForm()
        {
            Text = "Open";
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

            SetUpButton(m_BrowseButton, "Browse", null);
            SetUpButton(m_OKButton, "OK", ImageProvider.GetTickImage());
            SetUpButton(m_CancelButton, "Cancel", ImageProvider.GetCancelImage());
            m_BrowseButton.Click += (s, e) => Browse();
            m_OKButton.Click += (s, e) => Accept();
            m_CancelButton.Click += (s, e) => DialogResult = DialogResult.Cancel;
            m_OKButton.Enabled = false;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 66, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { m_CancelButton, m_OKButton, m_BrowseButton });
            Panel namePanel = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            namePanel.Controls.Add(m_NameBox);
            namePanel.Controls.Add(new StandardLabel { Text = "Name", Dock = DockStyle.Left, Width = 60 });

            Controls.Add(m_FileList);
            Controls.Add(namePanel);
            Controls.Add(buttons);

            ApplicationColours.SetContainerControlColours(this);
        }

        private static void SetUpButton(StandardButton button, string sLabel, Image image)
        {
            button.Label = sLabel;
            button.Image = image;
            button.Size = new Size(80, 60);
        }

        public IFileTransfer FileTransferInterface { get; set; }

        /// <summary>
        /// Extensions (without the dot) offered when browsing the local disk.
        /// </summary>
        public List<string> ExtensionsOfInterest { get; set; }

        /// <summary>
        /// The chosen name, trimmed.
        /// </summary>
        public string NameText
        {
            get { return m_NameBox.Text.Trim(); }
            set { m_NameBox.Text = value ?? string.Empty; }
        }

        public Image FileLargeImage
        {
            set { m_FileList.LargeImageList = ImageListOf(value); }
        }

        public Image FileSmallImage
        {
            set { m_FileList.SmallImageList = ImageListOf(value); }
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
                    AddRow(detail.Name, detail.LastModified, detail.Description);
                }
            }
        }

        private void AddRow(string sName, DateTime lastModified, string sDescription)
        {
            ListViewItem item = new ListViewItem(new[] { sName, lastModified.ToString("g"), sDescription ?? string.Empty }, 0);
            m_FileList.Items.Add(item);
        }

        private void Accept()
        {
            if (NameText.Length > 0)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void Browse()
        {
            using (FileBrowseForm browser = new FileBrowseForm())
            {
                browser.Mode = BrowseMode.Load;
                browser.ExtensionsOfInterest = ExtensionsOfInterest ?? new List<string>();
                browser.AllowMultiSelect = false;
                if (browser.ShowDialog(this) == DialogResult.OK && browser.SelectedFiles != null && browser.SelectedFiles.Count > 0
                    && FileTransferInterface != null)
                {
                    string sSource = browser.SelectedFiles[0];
                    if (FileTransferInterface.SendFile(sSource) != null)
                    {
                        string sName = Path.GetFileNameWithoutExtension(sSource);
                        AddRow(sName, File.GetLastWriteTime(sSource), string.Empty);
                        NameText = sName;
                    }
                }
            }
        }
    }
}
