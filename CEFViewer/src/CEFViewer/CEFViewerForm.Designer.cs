using System;

namespace CEFViewer
{
    partial class CEFViewerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CEFViewerForm));
            this.OpenPB = new Ixmebex.UIControls.StandardButton();
            this.CEFFileNameTB = new Ixmebex.UIControls.StandardTextBox();
            this.CEFContentsTV = new System.Windows.Forms.TreeView();
            this.ClosePB = new Ixmebex.UIControls.StandardButton();
            this.ExtractPB = new Ixmebex.UIControls.StandardButton();
            this.ExportJobPB = new Ixmebex.UIControls.StandardButton();
            this.CollaspedChk = new Ixmebex.UIControls.StandardCheckBox();
            this.CEFContentsLB = new System.Windows.Forms.ListBox();
            this.ExtractAllPB = new Ixmebex.UIControls.StandardButton();
            this.ExportDatabasePB = new Ixmebex.UIControls.StandardButton();
            this.SuspendLayout();
            // 
            // OpenPB
            // 
            this.OpenPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.OpenPB.BackColor = System.Drawing.Color.Transparent;
            this.OpenPB.BorderWidth = 2;
            this.OpenPB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.OpenPB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.OpenPB.Checked = false;
            this.OpenPB.DialogResult = System.Windows.Forms.DialogResult.None;
            this.OpenPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.OpenPB.ForeColor = System.Drawing.Color.SteelBlue;
            this.OpenPB.HideImageWhenDisabled = false;
            this.OpenPB.HorizontalImageOverlapWithText = 0;
            this.OpenPB.Image = null;
            this.OpenPB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.OpenPB.InsideBorderMargin = 2;
            this.OpenPB.Label = "Open";
            this.OpenPB.Location = new System.Drawing.Point(405, 12);
            this.OpenPB.Margin = new System.Windows.Forms.Padding(1);
            this.OpenPB.Name = "OpenPB";
            this.OpenPB.PressShift = 2;
            this.OpenPB.Size = new System.Drawing.Size(78, 32);
            this.OpenPB.TabIndex = 0;
            this.OpenPB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.OpenPB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.OpenPB.Toggle = false;
            this.OpenPB.UseButtonPressedBorderColour = true;
            this.OpenPB.VerticalTextShift = 0;
            this.OpenPB.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.OpenPB_Click);
            // 
            // CEFFileNameTB
            // 
            this.CEFFileNameTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CEFFileNameTB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.CEFFileNameTB.BackColor = System.Drawing.Color.Black;
            this.CEFFileNameTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.CEFFileNameTB.ForeColor = System.Drawing.Color.LightBlue;
            this.CEFFileNameTB.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.CEFFileNameTB.HighlightForeColor = System.Drawing.Color.Black;
            this.CEFFileNameTB.HighlightOnUserModify = true;
            this.CEFFileNameTB.Location = new System.Drawing.Point(12, 14);
            this.CEFFileNameTB.Margin = new System.Windows.Forms.Padding(5);
            this.CEFFileNameTB.MultilineSupportsEnter = false;
            this.CEFFileNameTB.Name = "CEFFileNameTB";
            this.CEFFileNameTB.ReadOnly = true;
            this.CEFFileNameTB.Size = new System.Drawing.Size(380, 26);
            this.CEFFileNameTB.TabIndex = 1;
            this.CEFFileNameTB.UserModified = false;
            // 
            // CEFContentsTV
            // 
            this.CEFContentsTV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CEFContentsTV.BackColor = System.Drawing.Color.Black;
            this.CEFContentsTV.ForeColor = System.Drawing.Color.LightBlue;
            this.CEFContentsTV.Location = new System.Drawing.Point(13, 53);
            this.CEFContentsTV.Name = "CEFContentsTV";
            this.CEFContentsTV.Size = new System.Drawing.Size(379, 278);
            this.CEFContentsTV.TabIndex = 2;
            this.CEFContentsTV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.CEFContentsTV_AfterSelect);
            this.CEFContentsTV.DoubleClick += new System.EventHandler(this.CEFContentsTV_DoubleClick);
            // 
            // ClosePB
            // 
            this.ClosePB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ClosePB.BackColor = System.Drawing.Color.Transparent;
            this.ClosePB.BorderWidth = 2;
            this.ClosePB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.ClosePB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.ClosePB.Checked = false;
            this.ClosePB.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ClosePB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ClosePB.ForeColor = System.Drawing.Color.SteelBlue;
            this.ClosePB.HideImageWhenDisabled = false;
            this.ClosePB.HorizontalImageOverlapWithText = 0;
            this.ClosePB.Image = null;
            this.ClosePB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ClosePB.InsideBorderMargin = 2;
            this.ClosePB.Label = "Close";
            this.ClosePB.Location = new System.Drawing.Point(405, 331);
            this.ClosePB.Margin = new System.Windows.Forms.Padding(1);
            this.ClosePB.Name = "ClosePB";
            this.ClosePB.PressShift = 2;
            this.ClosePB.Size = new System.Drawing.Size(78, 32);
            this.ClosePB.TabIndex = 3;
            this.ClosePB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ClosePB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ClosePB.Toggle = false;
            this.ClosePB.UseButtonPressedBorderColour = true;
            this.ClosePB.VerticalTextShift = 0;
            this.ClosePB.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ClosePB_Click);
            // 
            // ExtractPB
            // 
            this.ExtractPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExtractPB.BackColor = System.Drawing.Color.Transparent;
            this.ExtractPB.BorderWidth = 2;
            this.ExtractPB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.ExtractPB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.ExtractPB.Checked = false;
            this.ExtractPB.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ExtractPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ExtractPB.ForeColor = System.Drawing.Color.SteelBlue;
            this.ExtractPB.HideImageWhenDisabled = false;
            this.ExtractPB.HorizontalImageOverlapWithText = 0;
            this.ExtractPB.Image = null;
            this.ExtractPB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExtractPB.InsideBorderMargin = 2;
            this.ExtractPB.Label = "Extract";
            this.ExtractPB.Location = new System.Drawing.Point(405, 51);
            this.ExtractPB.Margin = new System.Windows.Forms.Padding(1);
            this.ExtractPB.Name = "ExtractPB";
            this.ExtractPB.PressShift = 2;
            this.ExtractPB.Size = new System.Drawing.Size(78, 32);
            this.ExtractPB.TabIndex = 4;
            this.ExtractPB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExtractPB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ExtractPB.Toggle = false;
            this.ExtractPB.UseButtonPressedBorderColour = true;
            this.ExtractPB.VerticalTextShift = 0;
            this.ExtractPB.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ExtractPB_Click);
            // 
            // ExportJobPB
            // 
            this.ExportJobPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportJobPB.BackColor = System.Drawing.Color.Transparent;
            this.ExportJobPB.BorderWidth = 2;
            this.ExportJobPB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.ExportJobPB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.ExportJobPB.Checked = false;
            this.ExportJobPB.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ExportJobPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ExportJobPB.ForeColor = System.Drawing.Color.SteelBlue;
            this.ExportJobPB.HideImageWhenDisabled = false;
            this.ExportJobPB.HorizontalImageOverlapWithText = 0;
            this.ExportJobPB.Image = null;
            this.ExportJobPB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExportJobPB.InsideBorderMargin = 2;
            this.ExportJobPB.Label = "Export Job";
            this.ExportJobPB.Location = new System.Drawing.Point(405, 158);
            this.ExportJobPB.Margin = new System.Windows.Forms.Padding(1);
            this.ExportJobPB.Name = "ExportJobPB";
            this.ExportJobPB.PressShift = 2;
            this.ExportJobPB.Size = new System.Drawing.Size(78, 32);
            this.ExportJobPB.TabIndex = 5;
            this.ExportJobPB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExportJobPB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ExportJobPB.Toggle = false;
            this.ExportJobPB.UseButtonPressedBorderColour = true;
            this.ExportJobPB.VerticalTextShift = 0;
            this.ExportJobPB.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ExportJobPB_Click);
            // 
            // CollaspedChk
            // 
            this.CollaspedChk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CollaspedChk.AutoSize = true;
            this.CollaspedChk.BackColor = System.Drawing.Color.Black;
            this.CollaspedChk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.CollaspedChk.ForeColor = System.Drawing.Color.LightBlue;
            this.CollaspedChk.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.CollaspedChk.HighlightForeColor = System.Drawing.Color.Black;
            this.CollaspedChk.HighlightOnUserModify = false;
            this.CollaspedChk.Location = new System.Drawing.Point(13, 336);
            this.CollaspedChk.Margin = new System.Windows.Forms.Padding(5);
            this.CollaspedChk.Name = "CollaspedChk";
            this.CollaspedChk.Size = new System.Drawing.Size(119, 20);
            this.CollaspedChk.TabIndex = 6;
            this.CollaspedChk.Text = "Expand All Paths";
            this.CollaspedChk.UserModified = false;
            this.CollaspedChk.UseVisualStyleBackColor = true;
            this.CollaspedChk.CheckedChanged += new System.EventHandler(this.CollaspedChk_CheckedChanged);
            // 
            // CEFContentsLB
            // 
            this.CEFContentsLB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CEFContentsLB.BackColor = System.Drawing.Color.Black;
            this.CEFContentsLB.ForeColor = System.Drawing.Color.LightBlue;
            this.CEFContentsLB.FormattingEnabled = true;
            this.CEFContentsLB.Location = new System.Drawing.Point(13, 54);
            this.CEFContentsLB.Name = "CEFContentsLB";
            this.CEFContentsLB.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.CEFContentsLB.Size = new System.Drawing.Size(379, 277);
            this.CEFContentsLB.TabIndex = 7;
            this.CEFContentsLB.SelectedValueChanged += new System.EventHandler(this.CEFContentsLB_SelectedValueChanged);
            this.CEFContentsLB.DoubleClick += new System.EventHandler(this.CEFContentsLB_DoubleClick);
            // 
            // ExtractAllPB
            // 
            this.ExtractAllPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExtractAllPB.BackColor = System.Drawing.Color.Transparent;
            this.ExtractAllPB.BorderWidth = 2;
            this.ExtractAllPB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.ExtractAllPB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.ExtractAllPB.Checked = false;
            this.ExtractAllPB.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ExtractAllPB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ExtractAllPB.ForeColor = System.Drawing.Color.SteelBlue;
            this.ExtractAllPB.HideImageWhenDisabled = false;
            this.ExtractAllPB.HorizontalImageOverlapWithText = 0;
            this.ExtractAllPB.Image = null;
            this.ExtractAllPB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExtractAllPB.InsideBorderMargin = 2;
            this.ExtractAllPB.Label = "Extract All";
            this.ExtractAllPB.Location = new System.Drawing.Point(405, 85);
            this.ExtractAllPB.Margin = new System.Windows.Forms.Padding(1);
            this.ExtractAllPB.Name = "ExtractAllPB";
            this.ExtractAllPB.PressShift = 2;
            this.ExtractAllPB.Size = new System.Drawing.Size(78, 32);
            this.ExtractAllPB.TabIndex = 8;
            this.ExtractAllPB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExtractAllPB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ExtractAllPB.Toggle = false;
            this.ExtractAllPB.UseButtonPressedBorderColour = true;
            this.ExtractAllPB.VerticalTextShift = 0;
            this.ExtractAllPB.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ExtractAllPB_Click);
            // 
            // ExportDatabasePB
            // 
            this.ExportDatabasePB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportDatabasePB.BackColor = System.Drawing.Color.Transparent;
            this.ExportDatabasePB.BorderWidth = 2;
            this.ExportDatabasePB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.ExportDatabasePB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.ExportDatabasePB.Checked = false;
            this.ExportDatabasePB.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ExportDatabasePB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ExportDatabasePB.ForeColor = System.Drawing.Color.SteelBlue;
            this.ExportDatabasePB.HideImageWhenDisabled = false;
            this.ExportDatabasePB.HorizontalImageOverlapWithText = 0;
            this.ExportDatabasePB.Image = null;
            this.ExportDatabasePB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExportDatabasePB.InsideBorderMargin = 2;
            this.ExportDatabasePB.Label = "Restore DB";
            this.ExportDatabasePB.Location = new System.Drawing.Point(405, 124);
            this.ExportDatabasePB.Margin = new System.Windows.Forms.Padding(1);
            this.ExportDatabasePB.Name = "ExportDatabasePB";
            this.ExportDatabasePB.PressShift = 2;
            this.ExportDatabasePB.Size = new System.Drawing.Size(78, 32);
            this.ExportDatabasePB.TabIndex = 9;
            this.ExportDatabasePB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ExportDatabasePB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ExportDatabasePB.Toggle = false;
            this.ExportDatabasePB.UseButtonPressedBorderColour = true;
            this.ExportDatabasePB.VerticalTextShift = 0;
            this.ExportDatabasePB.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ExportDatabasePB_Click);
            // 
            // CEFViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 366);
            this.Controls.Add(this.ExportDatabasePB);
            this.Controls.Add(this.ExtractAllPB);
            this.Controls.Add(this.CollaspedChk);
            this.Controls.Add(this.ExportJobPB);
            this.Controls.Add(this.ExtractPB);
            this.Controls.Add(this.ClosePB);
            this.Controls.Add(this.CEFFileNameTB);
            this.Controls.Add(this.OpenPB);
            this.Controls.Add(this.CEFContentsTV);
            this.Controls.Add(this.CEFContentsLB);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(500, 400);
            this.Name = "CEFViewerForm";
            this.Text = "CEF Viewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Ixmebex.UIControls.StandardButton OpenPB;
        private Ixmebex.UIControls.StandardTextBox CEFFileNameTB;
        private System.Windows.Forms.TreeView CEFContentsTV;
        private Ixmebex.UIControls.StandardButton ClosePB;
        private Ixmebex.UIControls.StandardButton ExtractPB;
        private Ixmebex.UIControls.StandardButton ExportJobPB;
        private Ixmebex.UIControls.StandardCheckBox CollaspedChk;
        private System.Windows.Forms.ListBox CEFContentsLB;
        private Ixmebex.UIControls.StandardButton ExtractAllPB;
        private Ixmebex.UIControls.StandardButton ExportDatabasePB;
    }

}
