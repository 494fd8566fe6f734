/*
 * The "Extract To" dialog of the CEF viewer: the folder the archive entries are written to, whether
 * each entry keeps its archive folders beneath it, and a status line (e.g. a warning that a job
 * folder already exists). Extract returns OK with the folder as typed; Cancel returns Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UIControls;

namespace CEFViewer
{
    public class ExtractToForm : Ixmebex.UIControls.BaseForm
    {
        private readonly StandardTextBox  m_PathTB          = new StandardTextBox();
        private readonly StandardCheckBox m_FolderPathChk   = new StandardCheckBox();
        private readonly StandardLabel    m_StatusLbl       = new StandardLabel();

        public ExtractToForm()
        {
            Text            = "Extract To";
            ClientSize      = new Size(480, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition   = FormStartPosition.CenterParent;
            MinimizeBox     = false;
            MaximizeBox     = false;

            StandardLabel pathLbl       = new StandardLabel { Text = "Extract to folder:", Location = new Point(12, 12), AutoSize = true };
            m_PathTB.Location           = new Point(12, 34);
            m_PathTB.Width              = 456;
            m_FolderPathChk.Text        = "Include folder path";
            m_FolderPathChk.Location    = new Point(12, 64);
            m_FolderPathChk.AutoSize    = true;
            m_StatusLbl.Location        = new Point(12, 90);
            m_StatusLbl.Size            = new Size(456, 18);

            StandardButton extractPB    = new StandardButton { Text = "Extract", DialogResult = DialogResult.OK, Location = new Point(306, 112), Size = new Size(78, 32) };
            StandardButton cancelPB     = new StandardButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(390, 112), Size = new Size(78, 32) };
            AcceptButton                = extractPB;
            CancelButton                = cancelPB;

            Controls.AddRange(new Control[] { pathLbl, m_PathTB, m_FolderPathChk, m_StatusLbl, extractPB, cancelPB });
        }

        /// <summary>
        /// Folder the entries are extracted to: the caller's suggestion, as edited by the user.
        /// </summary>
        public string ExtractPath
        {
            get { return m_PathTB.Text.Trim(); }
            set { m_PathTB.Text = value; }
        }

        /// <summary>
        /// True keeps each entry's archive folders beneath ExtractPath.
        /// </summary>
        public bool IncludeFolderPath
        {
            get { return m_FolderPathChk.Checked; }
        }

        public bool IncludeFolderPathEnabled
        {
            set { m_FolderPathChk.Enabled = value; }
        }

        public string Status
        {
            set { m_StatusLbl.Text = value; }
        }
    }
}
