/*
 * Support capture of the system configuration: the operator gives the time of the incident
 * (the current common time to start with) and the file to write the capture to. The captures
 * already made are listed (name, time, description) for reference. OK is enabled once a file
 * has been chosen; the caller then reads ExportJobDateTime and m_sExportFileName, the full path
 * without extension (the job file manager adds the incident time and its extension).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public class ConfigExportForm : BaseForm
    {
        public string m_sExportFileName = string.Empty;

        private readonly ListView m_FileList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
        private readonly DateTimePicker m_IncidentTimePicker = new DateTimePicker { Dock = DockStyle.Fill, Format = DateTimePickerFormat.Custom, CustomFormat = "dd/MM/yyyy HH:mm:ss" };
        private readonly StandardTextBox m_FileNameBox = new StandardTextBox { Dock = DockStyle.Fill, ReadOnly = true };
        private readonly StandardButton m_OKButton = new StandardButton();

        public ConfigExportForm()
        {
            Text = "Ixmebex Support - Export System Configuration";
            ClientSize = new Size(600, 420);
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;

            m_FileList.Columns.Add("Name", 240);
            m_FileList.Columns.Add("Time", 150);
            m_FileList.Columns.Add("Description", 190);

            StandardButton browseButton = new StandardButton { Label = "Browse", Size = new Size(80, 60) };
            browseButton.Click += (s, e) => BrowseForExportFile();
            m_OKButton.Label = "OK";
            m_OKButton.Image = ImageProvider.GetTickImage();
            m_OKButton.Size = new Size(80, 60);
            m_OKButton.Enabled = false;
            m_OKButton.Click += (s, e) => DialogResult = DialogResult.OK;
            StandardButton cancelButton = new StandardButton { Label = "Cancel", Image = ImageProvider.GetCancelImage(), Size = new Size(80, 60) };
            cancelButton.Click += (s, e) => DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 66, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancelButton, m_OKButton, browseButton });
            Controls.Add(m_FileList);
            Controls.Add(LabelledRow("Export to", m_FileNameBox));
            Controls.Add(LabelledRow("Incident time", m_IncidentTimePicker));
            Controls.Add(buttons);

            ApplicationColours.SetContainerControlColours(this);
        }

        /// <summary>
        /// Starts the incident time at the provider's current common time.
        /// </summary>
        public void Subscribe(ITimeProvider timeProvider)
        {
            m_IncidentTimePicker.Value = timeProvider.GetApproximateCommonTime().DateTime;
        }

        public List<IFileDetails> FileDetailsList
        {
            set
            {
                m_FileList.Items.Clear();
                foreach (IFileDetails details in value)
                {
                    if (details != null)
                    {
                        m_FileList.Items.Add(new ListViewItem(new[] { details.Name, details.LastModified.ToString("g"), details.Description ?? string.Empty }));
                    }
                }
            }
        }

        public CommonTime ExportJobDateTime
        {
            get { return new CommonTime(m_IncidentTimePicker.Value); }
        }

        private void BrowseForExportFile()
        {
            using (FileBrowseSaveForm browser = new FileBrowseSaveForm())
            {
                browser.ExtensionsOfInterest = new List<string> { "cfg" };
                if (browser.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(browser.SelectedFileName))
                {
                    m_sExportFileName = Path.Combine(browser.SelectedPath, Path.GetFileNameWithoutExtension(browser.SelectedFileName));
                    m_FileNameBox.Text = m_sExportFileName;
                    m_OKButton.Enabled = true;
                }
            }
        }

        private static Panel LabelledRow(string sLabel, Control control)
        {
            Panel row = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            row.Controls.Add(control);
            row.Controls.Add(new StandardLabel { Text = sLabel, Dock = DockStyle.Left, Width = 100 });
            return row;
        }
    }
}
