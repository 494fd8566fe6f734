/*
 * A file chooser: a folder box with an up button and a list of the folder's sub-folders and of the
 * files whose extension is of interest. Double-clicking a folder opens it; double-clicking a file
 * accepts it, as does the accept button (captioned after Mode) with the files selected in the list.
 * On accept, SelectedFiles holds the full paths chosen (one unless AllowMultiSelect) and
 * SelectedPath the folder shown, ending in a separator; in FileSave mode the folder alone may be
 * accepted. Copy puts the selected paths on the clipboard and Paste opens a pasted folder or file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class FileBrowseForm : Form
    {
        private readonly TextBox m_PathBox = new TextBox();
        private readonly ListBox m_List = new ListBox();
        private readonly Button m_CopyButton = new Button { Text = "Copy" };
        private readonly Button m_PasteButton = new Button { Text = "Paste" };
        private readonly Button m_AcceptButton = new Button();
        private readonly Button m_CancelButton = new Button { DialogResult = DialogResult.Cancel };
        private string m_Path = Directory.GetCurrentDirectory();
        private bool m_ShowAcceptButton = true;

        public FileBrowseForm()
        {
            ClientSize = new System.Drawing.Size(520, 420);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;

            Button upButton = new Button { Text = "Up", Dock = DockStyle.Right, Width = 60 };
            upButton.Click += (s, e) =>
            {
                DirectoryInfo parent = Directory.GetParent(m_Path.TrimEnd(Path.DirectorySeparatorChar));
                if (parent != null)
                {
                    ShowFolder(parent.FullName);
                }
            };
            m_PathBox.Dock = DockStyle.Fill;
            m_PathBox.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && Directory.Exists(m_PathBox.Text))
                {
                    ShowFolder(m_PathBox.Text);
                    e.SuppressKeyPress = true;
                }
            };
            Panel pathPanel = new Panel { Dock = DockStyle.Top, Height = 26 };
            pathPanel.Controls.Add(m_PathBox);
            pathPanel.Controls.Add(upButton);

            m_List.Dock = DockStyle.Fill;
            m_List.DoubleClick += (s, e) =>
            {
                string item = m_List.SelectedItem as string;
                if (item == null)
                {
                    return;
                }
                if (IsFolder(item))
                {
                    ShowFolder(Path.Combine(m_Path, item));
                }
                else
                {
                    Accept();
                }
            };

            m_CopyButton.Click += (s, e) =>
            {
                List<string> files = ChosenFiles();
                Clipboard.SetText(files.Count > 0 ? string.Join(Environment.NewLine, files) : m_Path);
            };
            m_PasteButton.Click += (s, e) =>
            {
                string text = Clipboard.ContainsText() ? Clipboard.GetText().Trim() : "";
                if (Directory.Exists(text))
                {
                    ShowFolder(text);
                }
                else if (File.Exists(text))
                {
                    ShowFolder(Path.GetDirectoryName(text));
                    m_List.SelectedItem = Path.GetFileName(text);
                }
            };
            m_AcceptButton.Click += (s, e) => Accept();

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { m_CancelButton, m_AcceptButton, m_PasteButton, m_CopyButton });
            CancelButton = m_CancelButton;

            Controls.Add(m_List);
            Controls.Add(pathPanel);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Extensions (without the dot, any case) of the files listed; empty lists every file.
        /// </summary>
        public List<string> ExtensionsOfInterest { get; set; } = new List<string>();

        public BrowseMode Mode { get; set; }

        public CancelButtonLook CancelButtonLook { get; set; }

        public bool AllowMultiSelect { get; set; }

        public bool ShowAcceptButton
        {
            get { return m_ShowAcceptButton; }
            set { m_ShowAcceptButton = value; }
        }

        public bool ShowCopyPasteButtons
        {
            get { return m_CopyButton.Visible; }
            set
            {
                m_CopyButton.Visible = value;
                m_PasteButton.Visible = value;
            }
        }

        /// <summary>
        /// The folder shown when the dialog opens; a folder that does not exist leaves the current
        /// directory.
        /// </summary>
        public string InitialPath
        {
            get { return m_Path; }
            set
            {
                if (!string.IsNullOrEmpty(value) && Directory.Exists(value))
                {
                    m_Path = value;
                }
            }
        }

        /// <summary>
        /// Full paths of the files accepted; null until the dialog is accepted.
        /// </summary>
        public List<string> SelectedFiles { get; private set; }

        /// <summary>
        /// The folder shown, ending in a directory separator.
        /// </summary>
        public string SelectedPath
        {
            get { return m_Path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? m_Path : m_Path + Path.DirectorySeparatorChar; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string verb = Mode == BrowseMode.FileSave ? "Save" : Mode == BrowseMode.ImportFile ? "Import" : Mode == BrowseMode.Load ? "Load" : "Open";
            Text = verb;
            m_AcceptButton.Text = verb;
            m_AcceptButton.Visible = m_ShowAcceptButton && CancelButtonLook != CancelButtonLook.CancelOnly;
            m_CancelButton.Text = CancelButtonLook == CancelButtonLook.Close ? "Close" : "Cancel";
            m_List.SelectionMode = AllowMultiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
            ShowFolder(m_Path);
        }

        private void Accept()
        {
            List<string> files = ChosenFiles();
            if (files.Count > 0 || Mode == BrowseMode.FileSave)
            {
                SelectedFiles = files;
                DialogResult = DialogResult.OK;
            }
        }

        private List<string> ChosenFiles()
        {
            return m_List.SelectedItems.Cast<string>().Where(i => !IsFolder(i)).Select(i => Path.Combine(m_Path, i)).ToList();
        }

        private static bool IsFolder(string item)
        {
            return item.EndsWith(Path.DirectorySeparatorChar.ToString());
        }

        private void ShowFolder(string path)
        {
            try
            {
                List<string> items = Directory.GetDirectories(path).Select(d => Path.GetFileName(d) + Path.DirectorySeparatorChar).OrderBy(d => d).ToList();
                items.AddRange(Directory.GetFiles(path)
                    .Where(f => ExtensionsOfInterest.Count == 0 || ExtensionsOfInterest.Any(x => x == "*" || string.Equals(Path.GetExtension(f).TrimStart('.'), x, StringComparison.OrdinalIgnoreCase)))
                    .Select(Path.GetFileName).OrderBy(f => f));
                m_Path = path;
                m_PathBox.Text = path;
                m_List.Items.Clear();
                m_List.Items.AddRange(items.ToArray());
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }
    }
}
