/*
 * A "save as" dialog: a folder box with an up button, the folder's sub-folders and the files whose
 * extension is of interest, a file name box, an optional file-type combo that narrows the list to
 * one extension, optional copy and paste buttons for the file name, and Save and Cancel buttons.
 * Double-clicking a folder opens it and clicking a file takes its name. On Save, SelectedPath is
 * the folder shown (ending in a separator) and SelectedFileName the name typed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class FileBrowseSaveForm : Form
    {
        private readonly TextBox m_PathBox = new TextBox();
        private readonly ListBox m_List = new ListBox();
        private readonly TextBox m_NameBox = new TextBox();
        private readonly ComboBox m_TypesCombo = new ComboBox();
        private readonly FlowLayoutPanel m_Buttons = new FlowLayoutPanel();
        private readonly Button m_CopyButton = new Button();
        private readonly Button m_PasteButton = new Button();
        private readonly Button m_AcceptButton = new Button();
        private string m_Path = Directory.GetCurrentDirectory();

        public FileBrowseSaveForm()
        {
            Text = "Save As";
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
                if (item != null && item.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    ShowFolder(Path.Combine(m_Path, item));
                }
            };
            m_List.SelectedIndexChanged += (s, e) =>
            {
                string item = m_List.SelectedItem as string;
                if (item != null && !item.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    m_NameBox.Text = item;
                }
            };

            m_TypesCombo.Dock = DockStyle.Bottom;
            m_TypesCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_TypesCombo.Visible = false;
            m_TypesCombo.SelectedIndexChanged += (s, e) => ShowFolder(m_Path);
            m_NameBox.Dock = DockStyle.Bottom;

            m_CopyButton.Text = "Copy";
            m_CopyButton.Click += (s, e) =>
            {
                if (m_NameBox.Text.Length > 0)
                {
                    Clipboard.SetText(m_NameBox.Text);
                }
            };
            m_PasteButton.Text = "Paste";
            m_PasteButton.Click += (s, e) =>
            {
                if (Clipboard.ContainsText())
                {
                    m_NameBox.Text = Clipboard.GetText().Trim();
                }
            };
            m_AcceptButton.Text = "Save";
            m_AcceptButton.Click += (s, e) =>
            {
                if (m_NameBox.Text.Trim().Length > 0)
                {
                    DialogResult = DialogResult.OK;
                }
            };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            m_Buttons.Dock = DockStyle.Bottom;
            m_Buttons.Height = 34;
            m_Buttons.FlowDirection = FlowDirection.RightToLeft;
            m_Buttons.Controls.AddRange(new Control[] { cancelButton, m_AcceptButton, m_PasteButton, m_CopyButton });
            AcceptButton = m_AcceptButton;
            CancelButton = cancelButton;

            Controls.Add(m_List);
            Controls.Add(pathPanel);
            Controls.Add(m_TypesCombo);
            Controls.Add(m_NameBox);
            Controls.Add(m_Buttons);
        }

        /// <summary>
        /// Extensions (without the dot, any case) of the files listed; empty lists every file.
        /// </summary>
        public List<string> ExtensionsOfInterest { get; set; } = new List<string>();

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

        public string SelectedFileName
        {
            get { return m_NameBox.Text.Trim(); }
            set { m_NameBox.Text = value ?? ""; }
        }

        /// <summary>
        /// The folder shown, ending in a directory separator, so callers append the file name.
        /// </summary>
        public string SelectedPath
        {
            get { return m_Path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? m_Path : m_Path + Path.DirectorySeparatorChar; }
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

        public bool ShowAcceptButton
        {
            get { return m_AcceptButton.Visible; }
            set { m_AcceptButton.Visible = value; }
        }

        /// <summary>
        /// Shows or hides the combo that narrows the list to one of the extensions of interest.
        /// </summary>
        public void EnableShowingFileTypesCombo(bool enable)
        {
            m_TypesCombo.Visible = enable;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_TypesCombo.Items.Clear();
            m_TypesCombo.Items.Add("All files of interest");
            m_TypesCombo.Items.AddRange(ExtensionsOfInterest.Select(x => "*." + x.ToLowerInvariant()).ToArray());
            m_TypesCombo.SelectedIndex = 0;
            ShowFolder(m_Path);
            m_NameBox.Select();
        }

        private void ShowFolder(string path)
        {
            try
            {
                List<string> items = Directory.GetDirectories(path).Select(d => Path.GetFileName(d) + Path.DirectorySeparatorChar).OrderBy(d => d).ToList();
                List<string> extensions = m_TypesCombo.SelectedIndex > 0
                    ? new List<string> { ExtensionsOfInterest[m_TypesCombo.SelectedIndex - 1] }
                    : ExtensionsOfInterest;
                items.AddRange(Directory.GetFiles(path)
                    .Where(f => extensions.Count == 0 || extensions.Any(x => string.Equals(Path.GetExtension(f).TrimStart('.'), x, StringComparison.OrdinalIgnoreCase)))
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
