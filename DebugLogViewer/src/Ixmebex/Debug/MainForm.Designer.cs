namespace Ixmebex.Debug
{
  partial class MainForm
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.m_DELView = new System.Windows.Forms.ListView();
      this.LevelHeader = new System.Windows.Forms.ColumnHeader();
      this.DateTimeHeader = new System.Windows.Forms.ColumnHeader();
      this.SummaryHeader = new System.Windows.Forms.ColumnHeader();
      this.Source = new System.Windows.Forms.ColumnHeader();
      this.ID = new System.Windows.Forms.ColumnHeader();
      this.m_RichTextBox = new Ixmebex.UIControls.ExRichTextBox();
      this.menuStrip1 = new System.Windows.Forms.MenuStrip();
      this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.refreshF5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.findNextF3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.m_FilterTextBox = new System.Windows.Forms.TextBox();
      this.m_ApplyFilterButton = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.m_FilterSourceCheckBox = new System.Windows.Forms.CheckBox();
      this.m_FilterSummaryCheckBox = new System.Windows.Forms.CheckBox();
      this.m_FilterLevelCheckBox = new System.Windows.Forms.CheckBox();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.menuStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainer1.Location = new System.Drawing.Point(0, 27);
      this.splitContainer1.Name = "splitContainer1";
      this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.m_DELView);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.m_RichTextBox);
      this.splitContainer1.Size = new System.Drawing.Size(1279, 800);
      this.splitContainer1.SplitterDistance = 379;
      this.splitContainer1.TabIndex = 0;
      // 
      // m_DELView
      // 
      this.m_DELView.AllowDrop = true;
      this.m_DELView.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_DELView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.LevelHeader,
            this.DateTimeHeader,
            this.SummaryHeader,
            this.Source,
            this.ID});
      this.m_DELView.FullRowSelect = true;
      this.m_DELView.HideSelection = false;
      this.m_DELView.Location = new System.Drawing.Point(0, 0);
      this.m_DELView.MultiSelect = false;
      this.m_DELView.Name = "m_DELView";
      this.m_DELView.Size = new System.Drawing.Size(1279, 379);
      this.m_DELView.TabIndex = 0;
      this.m_DELView.UseCompatibleStateImageBehavior = false;
      this.m_DELView.View = System.Windows.Forms.View.Details;
      this.m_DELView.SelectedIndexChanged += new System.EventHandler(this.m_DELView_SelectedIndexChanged);
      this.m_DELView.Click += new System.EventHandler(this.m_DELView_Click);
      this.m_DELView.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_DELView_DragDrop);
      this.m_DELView.DragEnter += new System.Windows.Forms.DragEventHandler(this.m_DELView_DragEnter);
      // 
      // LevelHeader
      // 
      this.LevelHeader.Text = "Level";
      this.LevelHeader.Width = 101;
      // 
      // DateTimeHeader
      // 
      this.DateTimeHeader.Text = "Date/Time";
      this.DateTimeHeader.Width = 120;
      // 
      // SummaryHeader
      // 
      this.SummaryHeader.Text = "Summary";
      this.SummaryHeader.Width = 891;
      // 
      // Source
      // 
      this.Source.Text = "Source";
      this.Source.Width = 89;
      // 
      // ID
      // 
      this.ID.Text = "ID";
      this.ID.Width = 52;
      // 
      // m_RichTextBox
      // 
      this.m_RichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_RichTextBox.HiglightColor = Ixmebex.UIControls.RtfColor.White;
      this.m_RichTextBox.Location = new System.Drawing.Point(0, 0);
      this.m_RichTextBox.Name = "m_RichTextBox";
      this.m_RichTextBox.Size = new System.Drawing.Size(1279, 417);
      this.m_RichTextBox.TabIndex = 0;
      this.m_RichTextBox.Text = "";
      this.m_RichTextBox.TextColor = Ixmebex.UIControls.RtfColor.Black;
      this.m_RichTextBox.Click += new System.EventHandler(this.m_RichTextBox_Click);
      // 
      // menuStrip1
      // 
      this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.helpToolStripMenuItem});
      this.menuStrip1.Location = new System.Drawing.Point(0, 0);
      this.menuStrip1.Name = "menuStrip1";
      this.menuStrip1.Size = new System.Drawing.Size(1279, 24);
      this.menuStrip1.TabIndex = 1;
      this.menuStrip1.Text = "menuStrip1";
      // 
      // fileToolStripMenuItem
      // 
      this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshF5ToolStripMenuItem,
            this.openToolStripMenuItem,
            this.toolStripSeparator1,
            this.clearToolStripMenuItem});
      this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
      this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
      this.fileToolStripMenuItem.Text = "&File";
      // 
      // refreshF5ToolStripMenuItem
      // 
      this.refreshF5ToolStripMenuItem.Name = "refreshF5ToolStripMenuItem";
      this.refreshF5ToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
      this.refreshF5ToolStripMenuItem.Text = "&Refresh  (F5)";
      this.refreshF5ToolStripMenuItem.Click += new System.EventHandler(this.refreshF5ToolStripMenuItem_Click);
      // 
      // openToolStripMenuItem
      // 
      this.openToolStripMenuItem.Name = "openToolStripMenuItem";
      this.openToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
      this.openToolStripMenuItem.Text = "&Import";
      this.openToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(136, 6);
      // 
      // clearToolStripMenuItem
      // 
      this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
      this.clearToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
      this.clearToolStripMenuItem.Text = "&Clear Log";
      this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
      // 
      // editToolStripMenuItem
      // 
      this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findToolStripMenuItem,
            this.findNextF3ToolStripMenuItem});
      this.editToolStripMenuItem.Name = "editToolStripMenuItem";
      this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
      this.editToolStripMenuItem.Text = "&Edit";
      // 
      // findToolStripMenuItem
      // 
      this.findToolStripMenuItem.Name = "findToolStripMenuItem";
      this.findToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
      this.findToolStripMenuItem.Text = "&Find... (Ctl-F)";
      this.findToolStripMenuItem.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
      // 
      // findNextF3ToolStripMenuItem
      // 
      this.findNextF3ToolStripMenuItem.Name = "findNextF3ToolStripMenuItem";
      this.findNextF3ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
      this.findNextF3ToolStripMenuItem.Text = "Find Next (F3)";
      this.findNextF3ToolStripMenuItem.Click += new System.EventHandler(this.findNextF3ToolStripMenuItem_Click);
      // 
      // helpToolStripMenuItem
      // 
      this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
      this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
      this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
      this.helpToolStripMenuItem.Text = "&Help";
      // 
      // aboutToolStripMenuItem
      // 
      this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
      this.aboutToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
      this.aboutToolStripMenuItem.Text = "&About";
      this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
      // 
      // m_FilterTextBox
      // 
      this.m_FilterTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_FilterTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
      this.m_FilterTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.HistoryList;
      this.m_FilterTextBox.Location = new System.Drawing.Point(828, 5);
      this.m_FilterTextBox.Name = "m_FilterTextBox";
      this.m_FilterTextBox.Size = new System.Drawing.Size(192, 20);
      this.m_FilterTextBox.TabIndex = 2;
      // 
      // m_ApplyFilterButton
      // 
      this.m_ApplyFilterButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_ApplyFilterButton.Location = new System.Drawing.Point(1225, 3);
      this.m_ApplyFilterButton.Name = "m_ApplyFilterButton";
      this.m_ApplyFilterButton.Size = new System.Drawing.Size(51, 22);
      this.m_ApplyFilterButton.TabIndex = 3;
      this.m_ApplyFilterButton.Text = "Apply";
      this.m_ApplyFilterButton.UseVisualStyleBackColor = true;
      this.m_ApplyFilterButton.Click += new System.EventHandler(this.m_ApplyFilterButton_Click);
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(793, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(29, 13);
      this.label1.TabIndex = 4;
      this.label1.Text = "Filter";
      // 
      // m_FilterSourceCheckBox
      // 
      this.m_FilterSourceCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_FilterSourceCheckBox.AutoSize = true;
      this.m_FilterSourceCheckBox.Checked = true;
      this.m_FilterSourceCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.m_FilterSourceCheckBox.Location = new System.Drawing.Point(1159, 6);
      this.m_FilterSourceCheckBox.Name = "m_FilterSourceCheckBox";
      this.m_FilterSourceCheckBox.Size = new System.Drawing.Size(60, 17);
      this.m_FilterSourceCheckBox.TabIndex = 5;
      this.m_FilterSourceCheckBox.Text = "Source";
      this.m_FilterSourceCheckBox.UseVisualStyleBackColor = true;
      // 
      // m_FilterSummaryCheckBox
      // 
      this.m_FilterSummaryCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_FilterSummaryCheckBox.AutoSize = true;
      this.m_FilterSummaryCheckBox.Location = new System.Drawing.Point(1084, 6);
      this.m_FilterSummaryCheckBox.Name = "m_FilterSummaryCheckBox";
      this.m_FilterSummaryCheckBox.Size = new System.Drawing.Size(69, 17);
      this.m_FilterSummaryCheckBox.TabIndex = 5;
      this.m_FilterSummaryCheckBox.Text = "Summary";
      this.m_FilterSummaryCheckBox.UseVisualStyleBackColor = true;
      // 
      // m_FilterLevelCheckBox
      // 
      this.m_FilterLevelCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_FilterLevelCheckBox.AutoSize = true;
      this.m_FilterLevelCheckBox.Location = new System.Drawing.Point(1026, 6);
      this.m_FilterLevelCheckBox.Name = "m_FilterLevelCheckBox";
      this.m_FilterLevelCheckBox.Size = new System.Drawing.Size(52, 17);
      this.m_FilterLevelCheckBox.TabIndex = 5;
      this.m_FilterLevelCheckBox.Text = "Level";
      this.m_FilterLevelCheckBox.UseVisualStyleBackColor = true;
      // 
      // MainForm
      // 
      this.AcceptButton = this.m_ApplyFilterButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1279, 827);
      this.Controls.Add(this.m_FilterSummaryCheckBox);
      this.Controls.Add(this.m_FilterLevelCheckBox);
      this.Controls.Add(this.m_FilterSourceCheckBox);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.m_ApplyFilterButton);
      this.Controls.Add(this.m_FilterTextBox);
      this.Controls.Add(this.splitContainer1);
      this.Controls.Add(this.menuStrip1);
      this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(300, 300);
      this.Name = "MainForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "Debug Event Log Viewer";
      this.Load += new System.EventHandler(this.MainForm_Load);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.menuStrip1.ResumeLayout(false);
      this.menuStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.ListView m_DELView;
    private System.Windows.Forms.ColumnHeader LevelHeader;
    private System.Windows.Forms.ColumnHeader DateTimeHeader;
    private System.Windows.Forms.ColumnHeader SummaryHeader;
    private System.Windows.Forms.MenuStrip menuStrip1;
    private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
    private System.Windows.Forms.ColumnHeader Source;
    private System.Windows.Forms.ColumnHeader ID;
    private Ixmebex.UIControls.ExRichTextBox m_RichTextBox;
    private System.Windows.Forms.ToolStripMenuItem refreshF5ToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem findNextF3ToolStripMenuItem;
    private System.Windows.Forms.TextBox m_FilterTextBox;
    private System.Windows.Forms.Button m_ApplyFilterButton;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.CheckBox m_FilterSourceCheckBox;
    private System.Windows.Forms.CheckBox m_FilterSummaryCheckBox;
    private System.Windows.Forms.CheckBox m_FilterLevelCheckBox;
  }
}
