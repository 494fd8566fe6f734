namespace Ixmebex.UIControls
{
    partial class ChangeBackdropForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_FileNameColumn = new XPTable.Models.ImageColumn();
            this.m_FileTableModel = new XPTable.Models.TableModel();
            this.m_FileTable = new XPTable.Models.Table();
            this.m_FileColumnModel = new XPTable.Models.ColumnModel();
            this.m_ApplyButton = new StandardButton();
            this.m_CloseButton = new StandardButton();
            this.m_HiddenAcceptButton = new System.Windows.Forms.Button();
            this.m_HiddenCancelButton = new System.Windows.Forms.Button();
            this.m_BrowseButton = new StandardButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_DxfPreview = new Ixmebex.Dxf.DxfPreview();
            this.m_OffsetBox = new GridPositionBox();
            this.standardGroupBox2 = new StandardGroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_FileTable)).BeginInit();
            this.standardGroupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_FileNameColumn
            // 
            this.m_FileNameColumn.SortOrder = System.Windows.Forms.SortOrder.None;
            this.m_FileNameColumn.Text = "Name";
            this.m_FileNameColumn.Width = 200;
            // 
            // m_FileTableModel
            // 
            this.m_FileTableModel.RowHeight = 20;
            this.m_FileTableModel.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.m_FileTableModel_SelectionChanged);
            // 
            // m_FileTable
            // 
            this.m_FileTable.BackColor = System.Drawing.Color.Black;
            this.m_FileTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_FileTable.ColumnModel = this.m_FileColumnModel;
            this.m_FileTable.EnableToolTips = true;
            this.m_FileTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_FileTable.ForeColor = System.Drawing.Color.Gray;
            this.m_FileTable.FullRowSelect = true;
            this.m_FileTable.GridColor = System.Drawing.SystemColors.ControlDarkDark;
            this.m_FileTable.GridLines = XPTable.Models.GridLines.Both;
            this.m_FileTable.GridLineStyle = XPTable.Models.GridLineStyle.Dot;
            this.m_FileTable.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_FileTable.ImageList = null;
            this.m_FileTable.Location = new System.Drawing.Point(12, 9);
            this.m_FileTable.Margin = new System.Windows.Forms.Padding(0);
            this.m_FileTable.Name = "m_FileTable";
            this.m_FileTable.NoItemsText = "";
            this.m_FileTable.Size = new System.Drawing.Size(204, 370);
            this.m_FileTable.SortedColumnBackColor = System.Drawing.Color.White;
            this.m_FileTable.TabIndex = 0;
            this.m_FileTable.TableModel = this.m_FileTableModel;
            this.m_FileTable.Text = "FileTable";
            this.m_FileTable.CellDoubleClick += new XPTable.Events.CellMouseEventHandler(this.m_FileTable_CellDoubleClick);
            // 
            // m_FileColumnModel
            // 
            this.m_FileColumnModel.Columns.AddRange(new XPTable.Models.Column[] {
            this.m_FileNameColumn});
            // 
            // m_ApplyButton
            // 
            this.m_ApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ApplyButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ApplyButton.BorderWidth = 2;
            this.m_ApplyButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_ApplyButton.Checked = false;
            this.m_ApplyButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ApplyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ApplyButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.HideImageWhenDisabled = true;
            this.m_ApplyButton.HorizontalImageOverlapWithText = 1;
            this.m_ApplyButton.Image = null;
            this.m_ApplyButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.InsideBorderMargin = 2;
            this.m_ApplyButton.Label = "Apply";
            this.m_ApplyButton.Location = new System.Drawing.Point(403, 425);
            this.m_ApplyButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ApplyButton.Name = "m_ApplyButton";
            this.m_ApplyButton.PressShift = 2;
            this.m_ApplyButton.Size = new System.Drawing.Size(98, 60);
            this.m_ApplyButton.TabIndex = 3;
            this.m_ApplyButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ApplyButton.Toggle = false;
            this.m_ApplyButton.UseButtonPressedBorderColour = true;
            this.m_ApplyButton.VerticalTextShift = 0;
            this.m_ApplyButton.Click += new StandardButton.StandardButtonDelegate(this.m_ApplyButton_Click);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CloseButton.BorderWidth = 2;
            this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CloseButton.Checked = false;
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CloseButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.HideImageWhenDisabled = true;
            this.m_CloseButton.HorizontalImageOverlapWithText = 0;
            this.m_CloseButton.Image = null;
            this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.InsideBorderMargin = 2;
            this.m_CloseButton.Label = "Close";
            this.m_CloseButton.Location = new System.Drawing.Point(503, 425);
            this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.PressShift = 2;
            this.m_CloseButton.Size = new System.Drawing.Size(98, 60);
            this.m_CloseButton.TabIndex = 4;
            this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseButton.Toggle = false;
            this.m_CloseButton.UseButtonPressedBorderColour = true;
            this.m_CloseButton.VerticalTextShift = 0;
            this.m_CloseButton.Click += new StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);
            // 
            // m_HiddenAcceptButton
            // 
            this.m_HiddenAcceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HiddenAcceptButton.Location = new System.Drawing.Point(454, 440);
            this.m_HiddenAcceptButton.Name = "m_HiddenAcceptButton";
            this.m_HiddenAcceptButton.Size = new System.Drawing.Size(54, 23);
            this.m_HiddenAcceptButton.TabIndex = 6;
            this.m_HiddenAcceptButton.TabStop = false;
            this.m_HiddenAcceptButton.Text = "Accept";
            this.m_HiddenAcceptButton.UseVisualStyleBackColor = true;
            this.m_HiddenAcceptButton.Click += new System.EventHandler(this.m_HiddenAcceptButton_Click);
            // 
            // m_HiddenCancelButton
            // 
            this.m_HiddenCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HiddenCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_HiddenCancelButton.Location = new System.Drawing.Point(542, 440);
            this.m_HiddenCancelButton.Name = "m_HiddenCancelButton";
            this.m_HiddenCancelButton.Size = new System.Drawing.Size(48, 23);
            this.m_HiddenCancelButton.TabIndex = 7;
            this.m_HiddenCancelButton.TabStop = false;
            this.m_HiddenCancelButton.Text = "Cancel";
            this.m_HiddenCancelButton.UseVisualStyleBackColor = true;
            this.m_HiddenCancelButton.Click += new System.EventHandler(this.m_HiddenCancelButton_Click);
            // 
            // m_BrowseButton
            // 
            this.m_BrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BrowseButton.BackColor = System.Drawing.Color.Transparent;
            this.m_BrowseButton.BorderWidth = 2;
            this.m_BrowseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_BrowseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_BrowseButton.Checked = false;
            this.m_BrowseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_BrowseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_BrowseButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_BrowseButton.HideImageWhenDisabled = true;
            this.m_BrowseButton.HorizontalImageOverlapWithText = 1;
            this.m_BrowseButton.Image = null;
            this.m_BrowseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_BrowseButton.InsideBorderMargin = 2;
            this.m_BrowseButton.Label = "Import ...";
            this.m_BrowseButton.Location = new System.Drawing.Point(303, 425);
            this.m_BrowseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_BrowseButton.Name = "m_BrowseButton";
            this.m_BrowseButton.PressShift = 2;
            this.m_BrowseButton.Size = new System.Drawing.Size(98, 60);
            this.m_BrowseButton.TabIndex = 3;
            this.m_BrowseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_BrowseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_BrowseButton.Toggle = false;
            this.toolTip1.SetToolTip(this.m_BrowseButton, "Import a file into this list");
            this.m_BrowseButton.UseButtonPressedBorderColour = true;
            this.m_BrowseButton.VerticalTextShift = 0;
            this.m_BrowseButton.Click += new StandardButton.StandardButtonDelegate(this.m_BrowseButton_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 100;
            this.toolTip1.AutoPopDelay = 50000;
            this.toolTip1.InitialDelay = 100;
            this.toolTip1.ReshowDelay = 20;
            this.toolTip1.ShowAlways = true;
            // 
            // m_DxfPreview
            // 
            this.m_DxfPreview.BackColor = System.Drawing.Color.Black;
            this.m_DxfPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_DxfPreview.ForeColor = System.Drawing.Color.LimeGreen;
            this.m_DxfPreview.Location = new System.Drawing.Point(231, 9);
            this.m_DxfPreview.Name = "m_DxfPreview";
            this.m_DxfPreview.Size = new System.Drawing.Size(370, 370);
            this.m_DxfPreview.TabIndex = 8;
            // 
            // m_OffsetBox
            // 
            this.m_OffsetBox.AutoSize = true;
            this.m_OffsetBox.BackColor = System.Drawing.Color.Black;
            this.m_OffsetBox.DecimalPlaces = ((uint)(1u));
            this.m_OffsetBox.Eastings = double.NaN;
            this.m_OffsetBox.EastingsReadOnly = false;
            this.m_OffsetBox.EastingsValid = false;
            this.m_OffsetBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_OffsetBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_OffsetBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OffsetBox.HighlightOnUserModify = true;
            this.m_OffsetBox.Location = new System.Drawing.Point(55, 20);
            this.m_OffsetBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_OffsetBox.Name = "m_OffsetBox";
            this.m_OffsetBox.Northings = double.NaN;
            this.m_OffsetBox.NorthingsReadOnly = false;
            this.m_OffsetBox.NorthingsValid = false;
            this.m_OffsetBox.ReadOnly = false;
            this.m_OffsetBox.Size = new System.Drawing.Size(196, 62);
            this.m_OffsetBox.TabIndex = 9;
            this.m_OffsetBox.UserModified = false;
            this.m_OffsetBox.Valid = false;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_OffsetBox);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(13, 393);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(275, 90);
            this.standardGroupBox2.TabIndex = 12;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Backdrop Offset to Apply";
            // 
            // ChangeBackdropForm
            // 
            this.AcceptButton = this.m_HiddenAcceptButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.CancelButton = this.m_HiddenCancelButton;
            this.ClientSize = new System.Drawing.Size(614, 495);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.m_DxfPreview);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_BrowseButton);
            this.Controls.Add(this.m_ApplyButton);
            this.Controls.Add(this.m_FileTable);
            this.Controls.Add(this.m_HiddenCancelButton);
            this.Controls.Add(this.m_HiddenAcceptButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "ChangeBackdropForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Backdrop";
            this.Load += new System.EventHandler(this.ChangeBackdropForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_FileTable)).EndInit();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private XPTable.Models.TableModel m_FileTableModel;
        private XPTable.Models.Table m_FileTable;
        private XPTable.Models.ImageColumn m_FileNameColumn;
        private StandardButton m_ApplyButton;
        private XPTable.Models.ColumnModel m_FileColumnModel;
        private StandardButton m_CloseButton;
        private System.Windows.Forms.Button m_HiddenAcceptButton;
        private System.Windows.Forms.Button m_HiddenCancelButton;
        private StandardButton m_BrowseButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private Ixmebex.Dxf.DxfPreview m_DxfPreview;
        private GridPositionBox m_OffsetBox;
        private StandardGroupBox standardGroupBox2;
    }
}
